/*
 * Keeps an Expander's open state in a config object. The constructor applies the stored value,
 * then every Expanded or Collapsed event writes the new state and saves it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace Common
{
    public class ExpanderStateSaver
    {
        private readonly IExpanderStateConfig config;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExpanderStateSaver(Expander expander, IExpanderStateConfig config)
        {
            this.config = config;
            // Applied before the handlers are attached, so restoring the stored state does not
            // trigger a save.
            expander.IsExpanded = config.IsExpanded;
            expander.Expanded += Expander1_Expanded;
            expander.Collapsed += Expander1_Collapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Expander1_Collapsed(object sender, RoutedEventArgs e)
        {
            config.IsExpanded = false;
            config.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Expander1_Expanded(object sender, RoutedEventArgs e)
        {
            config.IsExpanded = true;
            config.Save();
        }
    }
}
