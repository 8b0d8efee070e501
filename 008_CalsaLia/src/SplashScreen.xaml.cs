/*
 * Code-behind for the splash window; it only builds its XAML content.
 */
namespace CalsaLia
{
    public partial class SplashScreen
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
