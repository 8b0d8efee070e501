using System.Windows;

namespace LockConfig
{
    public partial class App : Application
    {
    }
}
