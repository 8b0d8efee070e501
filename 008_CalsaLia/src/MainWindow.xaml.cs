using System;
using ZenreVex.Common;

namespace CalsaLia
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The program shuts down explicitly (App), so closing the main window ends it here.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            ApplicationHelper.ShutDown();
        }
    }
}
