/*
 * Starts the application: tracks available memory, starts memory logging and monitoring,
 * initializes the feature modules in a fixed order and registers shared services in Workflow,
 * while OverrideMetadata separately sets WPF defaults for tooltips and fonts.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using HudBase;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
	public class ZenreVexModule
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(IEventAggregator eventAggregator = null)
		{
			LogSessions.Main.EnterMethod(nameof(ZenreVexModule) + ".Initialize");
			System.Diagnostics.Trace.Close();

			LogSessions.Main.LogMessage("Creating memory provider...");
			Telemetric.Main.TrackMetric(TeleMetrics.AvailableMemoryMb, new MemoryProvider(LogSessions.Main).GetAvailableMemoryMb());
			LogSessions.Main.LogMessage("Memory counter created");

			Workflow.RegisterInstance<MemoryLogger>(new MemoryLogger().Start());
			Workflow.RegisterInstance<MemoryMonitor>(new MemoryMonitor(new ImportMemoryLimitPolicy(8000f), 10000, LogSessions.Main).Start());
			
			// global:: is needed because ZenreVex.Common also has a CommonModule. This module is
			// the only one given the event aggregator, which may be null.
			new global::Common.CommonModule().Initialize(eventAggregator);
			new ZenreVex.Common.CommonModule().Initialize();
			new ModelModule().Initialize();
			new DatabaseModule().Initialize();
			new PopupHudEditor.EditorModule().Initialize();
			new ReplayerModule().Initialize();

			new ImportModule().Initialize();
			new DataView.DataViewModule().Initialize();
			new LicenseModule().Initialize();

			// Registered before the Hud module initializes, so Workflow can already resolve it
			// during that step.
			Workflow.RegisterInstance<HudBaseController>(new HudBaseController());
			new Hud.HudModule().Initialize();
			PacksProvider.CheckUserPacksIds();
			new RangeResearch.RangeResearchModule().Init();
			
			// UsedPacksIds may be null; the null-conditional then passes null to the log instead
			// of throwing.
			LogSessions.Main.LogString("PacksProvider.UsedPacksIds", PacksProvider.UsedPacksIds?.AggregateToStr(", "));

			Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());

			LogSessions.Main.LeaveMethod(nameof(ZenreVexModule) + ".Initialize");
		}

		/// <summary>
		/// WPF throws if metadata is overridden twice for the same type, so this must run only
		/// once, before controls use these properties.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void OverrideMetadata()
		{
			// Overriding on DependencyObject sets the default for every type without its own
			// override; Int32.MaxValue milliseconds keeps tooltips open for about 24.8 days.
			System.Windows.Controls.ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(System.Windows.DependencyObject), new System.Windows.FrameworkPropertyMetadata(Int32.MaxValue));

			// The pack URI base plus a relative path loads the Roboto font from that assembly, and
			// TextElement and TextBlock then use it as their default.
			var fontFamily = new System.Windows.Media.FontFamily(new Uri("pack://application:,,,/MaterialDalronexDesign;component/", UriKind.Absolute), "./Resources/Roboto/#Roboto");
			System.Windows.Documents.TextElement.FontFamilyProperty.OverrideMetadata(typeof(System.Windows.Documents.TextElement), new System.Windows.FrameworkPropertyMetadata(fontFamily));
			System.Windows.Controls.TextBlock.FontFamilyProperty.OverrideMetadata(typeof(System.Windows.Controls.TextBlock), new System.Windows.FrameworkPropertyMetadata(fontFamily));
		}
	}
}
