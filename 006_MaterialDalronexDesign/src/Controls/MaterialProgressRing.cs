/*
 * Declares a ProgressBar subclass that adds no members of its own.
 */
using System.Windows.Controls;

namespace MaterialDalronexDesign.Controls
{
    public class MaterialProgressRing : ProgressBar
    {
    }
}
