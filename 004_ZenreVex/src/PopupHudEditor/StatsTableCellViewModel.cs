/*
 * View model for one cell of a stats table editor. It holds the cell's grid position and spans,
 * padding, background, border, content, and alignment and display options that are built on first
 * use, and it converts to and from a StatsTableCell model through SetModel and GetModel. The
 * public Set*, Increment* and Receive methods push an operation onto UndoRedoManager that calls
 * the same method with the old value, so undoing pushes the matching redo. The drag-over and
 * Receive methods highlight the cell through ParentTable, decide whether a dragged filter, badge,
 * expression stat or whole cell is accepted, and replace the content or copy the other cell's
 * model. Focus and selection drive the selection border and the display options marker, and events
 * report these changes to listeners.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableCellViewModel : ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>,
        IDropReceiver<Filter>, 
        IDropReceiver<Badge>,
        IDropReceiver<ExpressionStat>,
        IHasDisplayOptionsViewModel,
        ISelectable<StatsTableCellViewModel>,
        IMultipleDragSource,
        IDropReceiver<StatsTableCellViewModel>,
        IHasIsDisplayOptionsHidden
    {
        /// <summary>
        /// Excluded from comparison by CompareIgnore. It is passed to the content, background and
        /// border view models built in SetModel, so it must be assigned before SetModel and before
        /// any undoable method runs.
        /// </summary>
        [CompareIgnore]
        public UndoRedoManager UndoRedoManager;

        /// <summary>
        /// Minimum size per spanned column or row, before padding. For example, ColumnSpan 2 with
        /// left and right padding of 3 gives MinWidth 25 * 2 + 3 + 3 = 56.
        /// </summary>
        public const double MinContentWidth = 25;
        public const double MinContentHeight = 19;

        public bool IsHightlightedUntilMouseLeave;

        /// <summary>
        /// GotFocus and LostFocus are raised by the IsFocused setter, Selected and Unselected by
        /// the IsSelected setter, and IsHighLightedChanged by the IsHighLighted setter, each only
        /// when the value actually changes.
        /// </summary>
        public event Action<StatsTableCellViewModel> GotFocus;
        public event Action<StatsTableCellViewModel> LostFocus;
        public event Action<StatsTableCellViewModel> Unselected;
        public event Action<StatsTableCellViewModel> Selected;
        public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
        public event Action<StatsTableCellViewModel> IsHighLightedChanged;

        /// <summary>
        /// Column and Row give the top-left grid slot. The spans give how many columns and rows the
        /// cell covers, so Intersects treats the cell as occupying Column through Column +
        /// ColumnSpan - 1.
        /// </summary>
        int column;
        int row;
        int columnSpan;
        int rowSpan;

        bool isFocused;
        bool isSelected;
        bool hasKeyboardFocus;

        ViewModelBase content;
        
        double minWidth;
        double minHeight;

        StatsTableViewModel parentTable;

        Thickness padding;
        Thickness selectionBorderThickness;

        /// <summary>
        /// Both fields are created on first access through their properties. GetModel and GetStyle
        /// read the fields directly, so when they were never created, the values already in Model
        /// are kept.
        /// </summary>
        AlignmentDialogViewModel alignmentDialog;
        DisplayOptionsViewModel displayOptions;

        public int Column
        {
            get { return column; }
            set { column = value; RaisePropertyChanged(nameof(Column)); }
        }

        public int Row
        {
            get { return row; }
            set { row = value; RaisePropertyChanged(nameof(Row)); }
        }

        /// <summary>
        /// Setting the span recomputes MinWidth before listeners are notified, and the value is not
        /// range-checked. A span of 0 leaves MinWidth equal to the horizontal padding.
        /// </summary>
        public int ColumnSpan
        {
            get { return columnSpan; }
            set
            {
                columnSpan = value;
                ReculculateMinWidth();
                RaisePropertyChanged("ColumnSpan");
            }
        }

        /// <summary>
        /// Same as ColumnSpan, but for MinHeight.
        /// </summary>
        public int RowSpan
        {
            get { return rowSpan; }
            set
            {
                rowSpan = value;
                ReculculateMinHeight();
                RaisePropertyChanged("RowSpan");
            }
        }

        /// <summary>
        /// Acts only on a real change. Reading DisplayOptions here builds the display options view
        /// model if it does not exist yet. On losing focus, HasKeyboardFocus is cleared before
        /// LostFocus fires, so handlers already see it as false.
        /// </summary>
        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                if (isFocused != value)
                {
                    isFocused = value;
                    RaisePropertyChanged("IsFocused");

                    if (value)
                    {
                        GotFocus?.Invoke(this);
                        SelectionBorderThickness = new Thickness(1);

                        if (!DisplayOptions.GetModel().IsDefault())
                            IsDisplayOptionsMarkerShown = true;
                    }
                    else
                    {
                        HasKeyboardFocus = false;

                        LostFocus?.Invoke(this);

                        IsDisplayOptionsMarkerShown = false;
                        SelectionBorderThickness = new Thickness(0);
                    }
                }
            }
        }

        /// <summary>
        /// Selected fires first, then the nearest EditorViewModel ancestor (if there is one) is
        /// told about the selection. PropertyChanged is raised last, after both have run. The
        /// marker is hidden once the cell is neither selected nor focused.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;

                    if (value)
                    {
                        Selected?.Invoke(this);
                        this.FindParent<EditorViewModel>()?.OnItemInWorkingAreaSelected(this);
                    }
                    else
                    {
                        Unselected?.Invoke(this);
                    }

                    if (!IsSelected && IsFocused == false)
                        IsDisplayOptionsMarkerShown = false;

                    RaisePropertyChanged("IsSelected");
                }
            }
        }

        public bool HasKeyboardFocus
        {
            get { return hasKeyboardFocus; }
            set
            {
                if (hasKeyboardFocus != value)
                {
                    hasKeyboardFocus = value;
                    RaisePropertyChanged(nameof(HasKeyboardFocus));
                }
            }
        }

        public void Select()
        {
            IsSelected = true;
        }

        /// <summary>
        /// Assigning content pushes no undo, which SetContent adds. A non-null value gets this cell
        /// as its Parent. Null is allowed, and IsEmpty treats it as empty.
        /// </summary>
        public ViewModelBase Content
        {
            get { return content; }
            set
            {
                content = value;

                if (value != null)
                {
                    value.Parent = this;
                }

                RaisePropertyChanged("Content");
            }
        }

        public double MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                RaisePropertyChanged(nameof(MinWidth));
            }
        }

        public double MinHeight
        {
            get { return minHeight; }
            set
            {
                minHeight = value;
                RaisePropertyChanged(nameof(MinHeight));
            }
        }

        public StatsTableViewModel ParentTable
        {
            get { return parentTable; }
            set
            {
                parentTable = value;
                RaisePropertyChanged(nameof(ParentTable));
            }
        }

        /// <summary>
        /// Padding feeds both minimum sizes, so both are recomputed on every change.
        /// </summary>
        public Thickness Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                ReculculateMinSizes();
                RaisePropertyChanged(nameof(Padding));
            }
        }

        public Thickness SelectionBorderThickness
        {
            get { return selectionBorderThickness; }
            set
            {
                selectionBorderThickness = value;
                RaisePropertyChanged("SelectionBorderThickness");
            }
        }

        TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;
        TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;
        Thickness borderThickness;

        /// <summary>
        /// The getter builds the dialog from Model's alignment and wires its events the first time
        /// it is read.
        /// </summary>
        public AlignmentDialogViewModel AlignmentDialog
        {
            get
            {
                if (alignmentDialog == null)
                {
                    CreateAlignmentDialog();
                }

                return alignmentDialog;
            }
            set
            {
                alignmentDialog = value;
                RaisePropertyChanged(nameof(AlignmentDialog));
            }
        }

        public DisplayOptionsViewModel DisplayOptions
        {
            get
            {
                if (displayOptions == null)
                {
                    CreateDisplayOptions();
                }

                return displayOptions;
            }
            set
            {
                displayOptions = value;
                RaisePropertyChanged(nameof(DisplayOptions));
            }
        }

        bool is_display_options_hidden;
        public bool IsDisplayOptionsHidden
        {
            get { return is_display_options_hidden; }
            set
            {
                is_display_options_hidden = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsHidden));
            }
        }

        bool is_display_options_marker_shown;
        public bool IsDisplayOptionsMarkerShown
        {
            get { return is_display_options_marker_shown; }
            set
            {
                is_display_options_marker_shown = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
            }
        }

        double actual_width;

        /// <summary>
        /// Set from the parent table's measured track sizes by SetDefaultActualSize. It is marked
        /// to be skipped by undo/redo tests.
        /// </summary>
        [UndoRedoTestIgnore]
        public double ActualWidth
        {
            get { return actual_width; }
            set
            {
                actual_width = value;
                RaisePropertyChanged(nameof(ActualWidth));
            }
        }

        double actual_height;

        [UndoRedoTestIgnore]
        public double ActualHeight
        {
            get { return actual_height; }
            set
            {
                actual_height = value;
                RaisePropertyChanged(nameof(ActualHeight));
            }
        }

        bool isHighLighted;
        /// <summary>
        /// IsHighLightedChanged is raised after PropertyChanged. The handler is copied into a local
        /// so the null check and the call use the same delegate.
        /// </summary>
        public bool IsHighLighted
        {
            get { return isHighLighted; }

            set
            {
                if (this.isHighLighted == value)
                    return;

                isHighLighted = value;
                RaisePropertyChanged(nameof(IsHighLighted));


                var handler = IsHighLightedChanged;

                if (handler == null)
                    return;

                handler(this);
            }
        }

        public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }

        public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
        {
            get { return border; }
            set
            {
                border = value;
                RaisePropertyChanged(nameof(Border));
            }
        }

        public Thickness BorderThickness
        {
            get { return borderThickness; }
            set
            {
                borderThickness = value;
                RaisePropertyChanged(nameof(BorderThickness));
            }
        }

        bool showOnlyOnHero;

        public bool ShowOnlyOnHero
        {
            get { return showOnlyOnHero; }
            set
            {
                showOnlyOnHero = value;
                RaisePropertyChanged(nameof(ShowOnlyOnHero));
            }
        }

        //Model serialization/deserialization
        public override void SetModel(StatsTableCell model)
        {
            // Loads the model without pushing undo. The spans are set before Padding, and the
            // Padding setter then recomputes both minimum sizes with the new padding. Alignment
            // and display options are not applied here; they are read from Model when first
            // accessed.
            Row = model.Row;
            Column = model.Column;

            ColumnSpan = model.ColumnSpan;
            RowSpan = model.RowSpan;

            SetBackgroundFromModel(model);

            SetBorderFromModel(model);

            Padding = model.Padding.ToThickness();

            SetContentFromModel(model);

            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
            ShowOnlyOnHero = model.ShowOnlyOnHero;
        }

        private void SetContentFromModel(StatsTableCell model)
        {
            // A missing content model is replaced by a new TextCellContent, so the factory is
            // always given a model to wrap.
            Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
        }

        private void SetBackgroundFromModel(StatsTableCell model)
        {
            // The model's background is used only when IsValid returns true; otherwise a default
            // background is used. If building the view model throws InvalidOperationException, it
            // is rebuilt from the default. The border thickness is also read in this method.
            try
            {
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(
                    model.Background?.IsValid() == true ? model.Background : new Templatable<CellBackground>(CellBackground.Default),
                    x => new CellBackgroundViewModel(x), UndoRedoManager, null);
            }
            catch (InvalidOperationException)
            {
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(
                    new Templatable<CellBackground>(CellBackground.Default),
                    x => new CellBackgroundViewModel(x), UndoRedoManager, null);
            }

            BorderThickness = model.BorderThickness.ToThickness();
        }

        private void SetBorderFromModel(StatsTableCell model)
        {
            // A border that is null or not valid is replaced by a new BorderOptions. The same
            // InvalidOperationException fallback applies.
            try
            {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(
                    model.Border != null && model.Border.IsValid() ? model.Border : new Templatable<BorderOptions>(new BorderOptions()),
                    x => new BorderOptionsViewModel(x), UndoRedoManager, null);
            }
            catch (InvalidOperationException)
            {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(
                    new Templatable<BorderOptions>(new BorderOptions()),
                    x => new BorderOptionsViewModel(x), UndoRedoManager, null);
            }
        }

        /// <summary>
        /// Writes the view model's state into the given model and returns that same instance.
        /// Callers such as SetModelUndoable pass a clone of Model so the stored model is not
        /// changed.
        /// </summary>
        public override StatsTableCell GetModel(StatsTableCell model)
        {
            model.Column = Column;
            model.Row = Row;

            model.RowSpan = RowSpan;
            model.ColumnSpan = ColumnSpan;

            model.Background = Background.GetModelOrNull();

            model.Border = Border.GetModelOrNull();
            model.BorderThickness = BorderThickness.ToSerializableThickness();

            model.Padding = Padding.ToSerializableThickness();

            model.Content = Content.GetModelBase() as ProtoObject;

            // When the dialog was never opened, the target model keeps whatever alignment it
            // already had.
            if (alignmentDialog != null)
            {
                model.VerticalAlignment = alignmentDialog.VerticalAlignment;
                model.HorizontalAlignment = alignmentDialog.HorizontalAlignment;
            }

            // Uses the display options view model when it exists, otherwise Model's options, which
            // may be null.
            model.DisplayOptions = displayOptions?.GetModel() ?? Model.DisplayOptions;
            // When the opportunities range is not zero-to-infinity, the filter id was not set by
            // hand, and the content holds a filter, the opportunities filter follows the content's
            // filter id.
            if (model.DisplayOptions != null && 
                !model.DisplayOptions.Opportunities.IsZeroToInf &&
                !model.DisplayOptions.IsOpportunityFilterIdSetManually &&
                model.Content is IFilterContainer)
            {
                model.DisplayOptions.OpportuniesFilterId = (model.Content as IFilterContainer).FilterId;
            }

            // Because && binds tighter than ||, display options are dropped either when they exist
            // and are default, or when the content implements IHasIsDefault and reports itself
            // default.
            if (model.DisplayOptions != null && model.DisplayOptions.IsDefault() || model.Content is IHasIsDefault && (model.Content as IHasIsDefault).IsDefault())
            {
                model.DisplayOptions = null;
            }

            model.IsDisplayOptionsHidden = IsDisplayOptionsHidden;
            model.ShowOnlyOnHero = ShowOnlyOnHero;
            return model;
        }

        /// <summary>
        /// AlignmentChanged applies the new alignment to the content through SetAlignment, which
        /// pushes its own undo. PreviewAlignmentChanged pushes an undo that restores the values the
        /// dialog holds at the moment the event fires.
        /// </summary>
        void CreateAlignmentDialog()
        {
            alignmentDialog = new AlignmentDialogViewModel(Model.VerticalAlignment, Model.HorizontalAlignment);
            alignmentDialog.AlignmentChanged += AlignmentDialogOnAlignmentChanged;
            alignmentDialog.PreviewAlignmentChanged += OnAlignmentDialogOnAlignmentChanged;
        }

        /// <summary>
        /// Starts from Model's display options or from a new DisplayOptions. Changed calls
        /// DisplayOptionsOnChanged and then OnDisplayOptionsChanged in subscription order, so the
        /// marker value set by the second handler is the one that stays.
        /// </summary>
        void CreateDisplayOptions()
        {
            displayOptions = new DisplayOptionsViewModel(Model.DisplayOptions ?? new DisplayOptions());
            displayOptions.Changed += DisplayOptionsOnChanged;
            displayOptions.ModelUpdated += DisplayOptions_ModelUpdated;
            displayOptions.Changed += OnDisplayOptionsChanged;
        }

        private void ReculculateMinWidth()
        {
            // For example, ColumnSpan 3 with padding left 2 and right 4 gives 25 * 3 + 2 + 4 = 81.
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
        }

        private void ReculculateMinHeight()
        {
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }
        private void ReculculateMinSizes()
        {
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }

        /// <summary>
        /// The current values are copied into locals, so the undo lambda re-applies them rather
        /// than whatever the dialog holds later.
        /// </summary>
        private void PushAlighmentDialogUndo()
        {
            var verticalAlignBuf = AlignmentDialog.VerticalAlignment;
            var horizontalAlignBuf = AlignmentDialog.HorizontalAlignment;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(
                   x => x.AlignmentDialog.Align(verticalAlignBuf, horizontalAlignBuf)), this);
        }

        /// <summary>
        /// For a single slot, this is an inclusive range test. For a cell at Column 2 with
        /// ColumnSpan 3 (covering 2..4), column 4 passes because 4 &gt; 2 + 3 - 1 is false, while
        /// column 5 fails. Larger areas are compared as rectangles through OverlayedBy.
        /// </summary>
        public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            if (columnSpan == 1 && rowSpan == 1)
            {
                if (this.Column > column)
                    return false;
                if (column > this.Column + this.ColumnSpan - 1)
                    return false;
                if (this.Row > row)
                    return false;
                return row <= this.Row + this.RowSpan - 1;
            }

            return new Rect(column, row, columnSpan, rowSpan)
                .OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
        }

        /// <summary>
        /// The undo calls this method with -delta, which pushes its own inverse in turn, so redo
        /// works the same way. The resulting span is not bounded.
        /// </summary>
        public void IncrementColumnSpan(int delta)
        {
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementColumnSpan(-delta)), this);
            ColumnSpan += delta;
        }

        public void IncrementRowSpan(int delta)
        {
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementRowSpan(-delta)), this);
            RowSpan += delta;
        }

        /// <summary>
        /// Tests only the top-left slot against the inclusive bounds, and the spans are ignored.
        /// With bounds (1,1) to (3,3), a cell at column 3, row 2 with ColumnSpan 2 still passes.
        /// </summary>
        public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
        {
            if (this.Column > maxColumn)
                return false;
            if (this.Row > maxRow)
                return false;
            if (minColumn > this.Column)
                return false;
            return minRow <= this.Row;
        }

        /// <summary>
        /// The old span is read from the field before the change, so the undo restores exactly that
        /// value.
        /// </summary>
        public void SetColumnSpan(int columnSpan)
        {
            var buf = this.columnSpan;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetColumnSpan(buf)), this);
            ColumnSpan = columnSpan;
        }

        public void SetRownSpan(int rowSpan)
        {
            var buf = this.rowSpan;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetRownSpan(buf)), this);
            RowSpan = rowSpan;
        }

        /// <summary>
        /// Empty means no content, or text content whose text is null or whitespace. Any other
        /// content type counts as non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            return this.Content == null || this.Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((Content as TextCellContentViewModel).Text);
        }

        /// <summary>
        /// The font options and the background are cloned, so the returned style shares no objects
        /// with this cell. Alignment comes from the dialog if it exists, otherwise from Model.
        /// </summary>
        public CellStyle GetStyle()
        {
            var style = new CellStyle();

            if (Content is IHasTemplatableFontOptionsViewModel)
            {
                style.FontOptions = (Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel().CloneByProto();
            }

            style.VerticalAlignment = alignmentDialog?.VerticalAlignment ?? Model.VerticalAlignment;
            style.HorizontalAlignment = alignmentDialog?.HorizontalAlignment ?? Model.HorizontalAlignment;

            style.Background = Background.GetModel().CloneByProto();

            return style;
        }

        /// <summary>
        /// True when the content implements IHasFontOptionsViewModel or IHasAlignment.
        /// </summary>
        public bool HasStyle()
        {
            return Content is IHasFontOptionsViewModel || Content is IHasAlignment;
        }

        /// <summary>
        /// The current style is captured before anything changes, and the undo re-applies it. Font
        /// options are applied only when the style has them and the content supports templated
        /// fonts. Reading AlignmentDialog builds the dialog if needed.
        /// </summary>
        public void ApplyStyle(CellStyle style)
        {
            var styleBuf = GetStyle();

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.ApplyStyle(styleBuf)), this);

            if (style.FontOptions != null && Content is IHasTemplatableFontOptionsViewModel)
            {
                (Content as IHasTemplatableFontOptionsViewModel).FontOptions.SetModel(style.FontOptions);
            }

            AlignmentDialog.Align(style.VerticalAlignment, style.HorizontalAlignment);

            Background.SetModel(style.Background);
        }

        public void SetTextContent(string text)
        {
            // Goes through SetContent, so replacing the content with text is undoable.
            SetContent(new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true));
        }

        /// <summary>
        /// The undo calls SetContent with the previous content, which also restores that content's
        /// Parent to this cell and pushes the redo.
        /// </summary>
        public void SetContent(ViewModelBase content)
        {
            var contentBuf = Content;

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetContent(contentBuf)), this);
            Content = content;
        }

        /// <summary>
        /// Content without IHasAlignment is left unchanged, and no undo is pushed for it. The undo
        /// entry is labelled "Cell.SetAlignment".
        /// </summary>
        public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            var hasAlignment = (Content as IHasAlignment);
            if (hasAlignment == null)
                return;

            var horizontalBuf = hasAlignment.HorizontalAlignment;
            var verticalBuf = hasAlignment.VerticalAlignment;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(
                x =>
                x.SetAlignment(horizontalBuf, verticalBuf)), this, "Cell.SetAlignment");

            hasAlignment.HorizontalAlignment = horizontal;
            hasAlignment.VerticalAlignment = vertical;
        }

        /// <summary>
        /// Takes the larger of the minimum size and the parent's summed sizes for the spanned
        /// tracks. For example, MinWidth 56 against spanned columns totalling 40 gives ActualWidth
        /// 56.
        /// </summary>
        public void SetDefaultActualSize()
        {
            ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(Column, ColumnSpan));
            ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(Row, RowSpan));
        }

        /// <summary>
        /// Relative to the cell's own origin: it starts at the table origin (-X, -Y) and is as
        /// large as the cell's first column and row.
        /// </summary>
        public Rect GetMinResizingContainerBounds()
        {
            var cell_bounds = ParentTable.GetCellBounds(this);
            return new Rect(-cell_bounds.X,
                            -cell_bounds.Y,
                            ParentTable.GetColumnActualWidth(Column),
                            ParentTable.GetRowActualHeight(Row));
        }

        /// <summary>
        /// The origin is offset by the cell size minus its last spanned track, and the size reaches
        /// the table's far edges. For example, a cell 100 wide whose last column is 40 gives X =
        /// 60; a table 300 wide with the cell at X 50 gives width 250.
        /// </summary>
        public Rect GetMaxResizingContainerBounds()
        {
            var cell_bounds = ParentTable.GetCellBounds(this);
            return new Rect(cell_bounds.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1),
                            cell_bounds.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1),
                            ParentTable.ActualWidth - cell_bounds.X,
                            ParentTable.ActualHeight - cell_bounds.Y);
        }

        public void SetPadding(Thickness padding)
        {
            var paddingBuf = Padding;
            // The old padding is captured first; the undo entry is labelled "SetCellPadding".
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetPadding(paddingBuf)), this, "SetCellPadding");

            Padding = padding;
        }

        public override string ToString()
        {
            return $"{Column},{Row} : {(Content)?.ToString() ?? "null"}";
        }

        /// <summary>
        /// Empty cells give null as drag data.
        /// </summary>
        public object GetDragData()
        {
            return this.IsEmpty() ? null : (object)this;
        }

        public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
        {
            // Both the thickness change and the border option change are pushed inside one
            // UndoTransaction, which is disposed after both are made.
            using (new UndoTransaction(UndoRedoManager))
            {
                SetBorderThickness(borderThicknes);
                Border.SetValuesUndoable(customBorderOptions, template);
            }
        }

        public void SetBorderThickness(Thickness borderThickness)
        {
            var borderThicknessBuf = BorderThickness;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetBorderThickness(borderThicknessBuf)), this);

            BorderThickness = borderThickness;
        }

        public void UpdateBorder(BorderOptions borderOptions)
        {
            // Keeps only which edges currently have a thickness above zero and scales them by the
            // options' EdgeValue. This pushes no undo.
            this.BorderThickness = ThicknessHelper.Create(BorderThickness.Left > 0, BorderThickness.Top > 0, BorderThickness.Right > 0, BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
        }

        public bool ContainsMultiEntity()
        {
            return Content is IMultiEntityContainer;
        }

        /// <summary>
        /// Returns 0 when the content is not a filter container. The drag methods read 0 as "no
        /// filter".
        /// </summary>
        public int GetFilterId()
        {
            if (Content is IMultiEntityContainer<Filter>)
                return (Content as IMultiEntityContainer<Filter>).EntityId;

            return 0;
        }

        private void SetModelUndoable(StatsTableCell model)
        {
            // The snapshot is a clone of Model overlaid with the current view model state, then
            // cloned again, so later edits cannot change it. The undo calls this method with the
            // snapshot, which pushes the inverse again.
            var modelBuf = GetModel(this.Model.CloneByProto()).CloneByProto();

            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(
                x =>
                {
                    x.SetModelUndoable(modelBuf);
                }), this, "StatsTableCell.SetModelUndoable");

            SetModel(model);
        }

        /// <summary>
        /// Applies only part of another cell's model: background when present, content, the
        /// display-options-hidden flag and alignment. Position, spans, padding and border stay as
        /// they are. The undo restores the full snapshot through SetModelUndoable.
        /// </summary>
        private void SetModelUndoableReceiveCell(StatsTableCell model)
        {
            var modelBuf = GetModel(this.Model.CloneByProto()).CloneByProto();

            using (UndoTransaction transaction = new UndoTransaction(UndoRedoManager))
            {
                UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(
                    x =>
                    {
                        x.SetModelUndoable(modelBuf);
                    }), this, "StatsTableCell.SetModelUndoableReceiveCell");

                if (model.Background != null)
                {
                    Background.SetModel(model.Background);
                    Background.Model = model.Background;
                }

                SetContentFromModel(model);

                IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
                SetAlignment(model.HorizontalAlignment, model.VerticalAlignment);
            }
        }

        public bool IsWide()
        {
            return columnSpan > 1 || rowSpan > 1;
        }

        /// <summary>
        /// Holds the cell itself when it is not empty, plus its filter entity when GetFilterId is
        /// non-zero. The list can be empty.
        /// </summary>
        public List<object> GetDragDatas()
        {
            var res = new List<object>();

            if (!IsEmpty())
                res.Add(this);

            int filterId = GetFilterId();
            if (filterId != 0)
                res.Add(filterId.GetEntity<Filter>());

            return res;
        }

        /// <summary>
        /// Rejects null, id 0, and the filter the cell already shows. Otherwise the cell is
        /// highlighted and the drop is accepted.
        /// </summary>
        public bool OnDragOver(Filter filter)
        {
            if (filter == null)
                return false;
            
            if (filter.Id == 0)
                return false;

            if (filter.Id == GetFilterId())
                return false;

            return OnMultiEntityDragOver(filter);
        }

        /// <summary>
        /// Rejects only the badge already shown in badge content; anything else is highlighted and
        /// accepted.
        /// </summary>
        public bool OnDragOver(Badge badge)
        {
            if (Content is BadgeCellContentViewModel && (Content as BadgeCellContentViewModel).EntityId == badge?.Id)
            {
                return false;
            }

            return OnMultiEntityDragOver(badge);
        }

        public bool OnDragOver(ExpressionStat expressionStat)
        {
            if (Content is ExpressionStatCellContentViewModel && (Content as ExpressionStatCellContentViewModel).EntityId == expressionStat?.Id)
            {
                return false;
            }

            return OnMultiEntityDragOver(expressionStat);
        }

        /// <summary>
        /// The cell is highlighted even when the drop is then rejected. Only another cell with
        /// exactly the same spans is accepted.
        /// </summary>
        public bool OnDragOver(StatsTableCellViewModel cell)
        {
            if (!IsHighLighted)
            {
                ParentTable.UnhighlightAllCells();
                IsHighLighted = true;
            }

            if (cell == this)
                return false;

            if (cell.ColumnSpan != this.ColumnSpan)
                return false;

            return cell.RowSpan == this.RowSpan;
        }

        /// <summary>
        /// UnhighlightAllCells runs only when this cell is not already highlighted, so repeated
        /// drag-over calls on the same cell do not clear and reset every cell again. Always
        /// accepts.
        /// </summary>
        public bool OnMultiEntityDragOver(MultiEntity entity)
        {
            if (!IsHighLighted)
            {
                ParentTable.UnhighlightAllCells();
                IsHighLighted = true;
            }

            return true;
        }

        /// <summary>
        /// Clears the highlight, then replaces the content through the undoable SetContent.
        /// </summary>
        public void Receive(Badge badge)
        {
            IsHighLighted = false;
            SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
        }

        public void Receive(ExpressionStat expressionStat)
        {
            IsHighLighted = false;
            SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
        }

        public void Receive(Filter filter)
        {
            IsHighLighted = false;
            SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
        }

        /// <summary>
        /// Repeats the checks from OnDragOver. It copies a snapshot of the source cell with this
        /// cell's coordinates, so the source keeps its own content.
        /// </summary>
        public void Receive(StatsTableCellViewModel cell)
        {
            if (cell == this || cell.ColumnSpan != this.ColumnSpan || cell.RowSpan != this.RowSpan)
                return;

            IsHighLighted = false;

            var model = cell.GetModel(cell.Model.CloneByProto()).CloneByProto();
            model.Column = Column;
            model.Row = Row;

            this.SetModelUndoableReceiveCell(model);
        }

        void AlignmentDialogOnAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
        {
            SetAlignment(e.HorizontalAlignment, e.VerticalAlignment);
        }

        void OnAlignmentDialogOnAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
        {
            PushAlighmentDialogUndo();
        }

        /// <summary>
        /// Skipped while the display options view model is loading a model. Otherwise the marker is
        /// shown only for non-default options on a focused cell.
        /// </summary>
        void DisplayOptionsOnChanged()
        {
            if (!DisplayOptions.IsSettingModel)
            {
                DisplayOptionsChanged?.Invoke(this);
                IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
            }
        }

        /// <summary>
        /// Runs with no IsSettingModel check, so a model update always notifies listeners and
        /// refreshes the marker.
        /// </summary>
        void DisplayOptions_ModelUpdated()
        {
            DisplayOptionsChanged?.Invoke(this);
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
        }

        void OnDisplayOptionsChanged()
        {
            DisplayOptionsChanged?.Invoke(this);
            // Unlike the other handlers, this one also shows the marker when this cell is the only
            // selected cell in the parent table.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && (IsFocused || (IsSelected && ParentTable.SelectedCells.Count == 1));
        }
    }
}
