/*
 * A click gathers the pack id and name, two optional numeric limits and five check boxes into
 * LockConfigOptions, runs LockConfigHelper.LockConfig on them and writes either the counts of
 * locked items or the error message into the Result box.
 */
using System;
using System.Globalization;
using System.Windows;

namespace LockConfig
{
    /// <summary>
    /// The options form: locks the pack from the working directory and shows what was locked.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private static double? ParseLimit(string text)
        {
            // A blank box means no limit; other text is read with the invariant culture, so a
            // decimal point is expected, and text that is not a number throws, which the click
            // handler shows.
            return string.IsNullOrWhiteSpace(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }

        private void Lock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The limits are parsed while the options are built, so a bad limit throws before
                // LockConfig runs and nothing is locked.
                LockConfigResult result = LockConfigHelper.LockConfig(new LockConfigOptions
                {
                    PackId = PackId.Text,
                    PackName = PackName.Text,
                    MaxBb = ParseLimit(MaxBb.Text),
                    MaxBuyIn = ParseLimit(MaxBuyIn.Text),
                    HideHudsPopupsInEditor = HideHudsPopupsInEditor.IsChecked == true,
                    HideFiltersInEditor = HideFiltersInEditor.IsChecked == true,
                    HideDisplayOptionsInHudEditor = HideDisplayOptionsInHudEditor.IsChecked == true,
                    HideAutoDescriptions = HideAutoDescriptions.IsChecked == true,
                    RemoveIfNotPurchased = RemoveIfNotPurchased.IsChecked == true
                });
                Result.Text = string.Format("Filters: {0}, expression stats: {1}, HUD profiles: {2}, popup profiles: {3}",
                    result.FiltersLocked, result.ExpressionStatsLocked, result.HudProfilesLocked, result.PopupProfilesLocked);
            }
            catch (Exception ex)
            {
                Result.Text = ex.Message;
            }
        }
    }
}
