using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace ZenreVex.Common {
    public class ProgressView : UserControl, IComponentConnector {
        private bool _contentLoaded;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (this._contentLoaded)
                return;
            this._contentLoaded = true;
            Uri resourceLocator = new Uri("/ZenreVex;component/common/controls/customcontrols/progressview/progressview.xaml", UriKind.Relative);
            Application.LoadComponent((object)this, resourceLocator);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}
