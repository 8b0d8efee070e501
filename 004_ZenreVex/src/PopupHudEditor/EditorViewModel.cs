/*
 * Backs the popup HUD editor. It holds a root popup and a selected popup, and it applies font,
 * background and border choices from three templatable dialogs to the selected popup's selected
 * stat page. Each apply runs inside one UndoTransaction on that stat page's UndoRedoManager, so
 * one undo reverts the whole change. Afterwards the last applied custom value or template id is
 * written to a per-dialog config and saved. The constructor builds the undo, redo, panel-collapse
 * and preview commands, and Ctrl+Z and Ctrl+Y are routed through the undo and redo commands. Panel
 * collapse state is read from ConfigPopupHudEditor at construction and written back on window
 * close, but only when it changed.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// We get database objects from this class and control storing data
    /// </summary>
    public class EditorViewModel : ObservableObject, ITemplatedEntityDialogObserver<FontOptions>,
        ITemplatedEntityDialogObserver<CellBackground>, ITemplatedEntityDialogObserver<BorderOptions>, IAddTable, IHasUndoRedoCommands, IParentWindowClosingObserver, IKeyboardScope
    {
        #region Members

        protected PlayersRepository PlayersRepository;

        private NavigationMenuViewModel _navigationMenu;
        private PopupViewModel _rootPopup;
        /// <summary>
        /// Can be null. The SelectedPopup getter then falls back to RootPopup, so readers of the
        /// property see null only when RootPopup is also null.
        /// </summary>
        private PopupViewModel _selectedPopup;
        private AddTableDialogViewModel _addTableDialog;
        private bool _allowNotesContainer;
        private bool _allowProfileDialog;
        private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> _fontDialog;
        private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> _backgroundDialog;
        private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> _editorBorderDialog;
        private bool _isPropertiesPanelCollapsed;
        private bool _isFiltersPanelCollapsed;
        private AddNotesContainerButtonViewModel _addNotesContainerButton;
        private AddHandsContainerButtonViewModel _addHandsContainerButton;
        private AddPreflopDiagramButtonViewModel _addPreflopDiagramButton;
        private AddTabsButtonViewModel _addTabsButton;
        private AddPostflopDiagramButtonViewModel _addPostflopDiagramButton;
        private MultiEntityRootFolder<Filter> _FiltersTreeViewModel;
        private bool _allowDisplayOptions;

        #endregion

        #region Properties

        /// <summary>
        /// Resolved on every read rather than stored, so undo and redo always follow the history of
        /// whichever stat page is currently selected. It is null whenever there is no selected
        /// popup or that popup has no selected stat page, so every caller has to allow for null.
        /// </summary>
        public UndoRedoManager UndoRedoManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return SelectedPopup?.SelectedStatPage?.UndoRedoManager; }
        }

        /// <summary>
        /// Viewmodel of vertical menu of navigation
        /// </summary>
        public NavigationMenuViewModel NavigationMenu
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _navigationMenu; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _navigationMenu = value;
                RaisePropertyChanged("NavigationMenu");
            }
        }

        /// <summary>
        /// Gets or sets programm root ViwModel
        /// </summary>
        public PopupViewModel RootPopup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _rootPopup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _rootPopup = value;
                // Assigning a root also makes it the selection. Because of this, SelectedPopup
                // raises its change notification before RootPopup does.
                SelectedPopup = value;
                RaisePropertyChanged("RootPopup");
            }
        }

        /// <summary>
        /// Gets or sets selected popup
        /// </summary>
        public PopupViewModel SelectedPopup
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedPopup ?? RootPopup; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // This compares the backing field, not the getter. If nothing was selected and
                // null is assigned, the method returns without raising an event. If a popup was
                // selected and null is assigned, the field becomes RootPopup.
                if (_selectedPopup == value)
                {
                    return;
                }

                if (value != null)
                {
                    _selectedPopup = value;
                }
                else
                {
                    // A null value means "go back to the root", for example when FindParent finds
                    // no enclosing popup for a selected item.
                    _selectedPopup = RootPopup;
                }

                RaisePropertyChanged("SelectedPopup");
            }
        }

        /// <summary>
        /// ViewModel for add table dialog
        /// </summary>
        public AddTableDialogViewModel AddTableDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addTableDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _addTableDialog = value; }
        }

        public bool AllowNotesContainer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowNotesContainer; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _allowNotesContainer = value; }
        }

        public bool AllowProfileDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowProfileDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _allowProfileDialog = value; }
        }

        public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _fontDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _fontDialog = value;
                RaisePropertyChanged("FontDialog");
            }
        }

        public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _backgroundDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _backgroundDialog = value;
                RaisePropertyChanged("BackgroundDialog");
            }
        }

        public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> EditorBorderDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _editorBorderDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _editorBorderDialog = value;
                RaisePropertyChanged("EditorBorderDialog");
            }
        }

        public bool IsPropertiesPanelCollapsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isPropertiesPanelCollapsed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isPropertiesPanelCollapsed = value;
                RaisePropertyChanged("IsPropertiesPanelCollapsed");
            }
        }

        public bool IsFiltersPanelCollapsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isFiltersPanelCollapsed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isFiltersPanelCollapsed = value;
                RaisePropertyChanged("IsFiltersPanelCollapsed");
            }
        }

        public AddNotesContainerButtonViewModel AddNotesContainerButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addNotesContainerButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _addNotesContainerButton = value;
                RaisePropertyChanged("AddNotesContainerButton");
            }
        }

        public AddHandsContainerButtonViewModel AddHandsContainerButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addHandsContainerButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _addHandsContainerButton = value;
                RaisePropertyChanged("AddHandsContainerButton");
            }
        }

        public AddPreflopDiagramButtonViewModel AddPreflopDiagramButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addPreflopDiagramButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _addPreflopDiagramButton = value;
                RaisePropertyChanged("AddPreflopDiagramButton");
            }
        }

        public AddTabsButtonViewModel AddTabsButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addTabsButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _addTabsButton = value;
                RaisePropertyChanged("AddTabsButton");
            }
        }

        public AddPostflopDiagramButtonViewModel AddPostflopDiagramButton
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _addPostflopDiagramButton; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _addPostflopDiagramButton = value;
                RaisePropertyChanged("AddPostflopDiagramButton");
            }
        }

        public MultiEntityRootFolder<Filter> FiltersTree
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _FiltersTreeViewModel; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _FiltersTreeViewModel = value;
                RaisePropertyChanged("FiltersTree");
            }
        }

        public bool AllowDisplayOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _allowDisplayOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _allowDisplayOptions = value;
                RaisePropertyChanged("AllowDisplayOptions");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Records the last applied font for the font dialog and saves it. A templateId of 0 means
        /// a custom font was applied; any other id marks a templated one. Example: applying a
        /// template with Id 7 stores a null font, id 7 and the flag true. Applying a custom font
        /// stores the font, id 0 and the flag false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFontOptions(FontOptions options, int templateId)
        {
            ConfigEditorFontDialog.I.LastAppliedFont = options;
            ConfigEditorFontDialog.I.LastAppliedTemplatedFontId = templateId;
            ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont = templateId != 0;
            ConfigEditorFontDialog.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(FontOptions entity)
        {
            // There is nothing to apply to without a selected stat page, and UndoRedoManager would
            // be null. Returning here also skips the config save, so the remembered font changes
            // only when an apply actually ran.
            if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
            {
                return;
            }

            // Groups the per-cell changes into one transaction, so a single undo restores every
            // selected cell.
            using (new UndoTransaction(UndoRedoManager, "OnApplyCustomEntityExecute"))
            {
                // Only cells whose content implements IHasTemplatableFontOptionsViewModel take a
                // font; other selected cells are skipped without notice. CloneByProto is called
                // once per cell, so each cell gets the result of its own call rather than the
                // passed entity.
                SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x =>
                {
                    // The two arguments are a custom value and a template. Here the custom slot is
                    // filled and the template slot is null; the template overload does the
                    // reverse.
                    x.FontOptions.SetValuesUndoable(entity.CloneByProto(), null);
                });
            }

            // The config stores the argument itself, not the per-cell results. The 0 marks the
            // choice as custom.
            ApplyFontOptions(entity, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<FontOptions> templatedEntity)
        {
            if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
            {
                return;
            }

            using (new UndoTransaction(UndoRedoManager, "OnApplyTemplateExecute"))
            {
                SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(x =>
                {
                    x.FontOptions.SetValuesUndoable(null, templatedEntity.CloneByProto());
                });
            }

            // Stores a null font with the template's id. As long as the id is non-zero, the config
            // marks the choice as templated.
            ApplyFontOptions(null, templatedEntity.Id);
        }

        /// <summary>
        /// Same bookkeeping as ApplyFontOptions, but for ConfigEditorBackgroundDialog: 0 means
        /// custom, any other id means templated.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyBackgroundOptions(CellBackground entity, int templateId)
        {
            ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground = entity;
            ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId = templateId;
            ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground = templateId != 0;
            ConfigEditorBackgroundDialog.I.Save();
        }

        /// <summary>
        /// Change item bg options
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(CellBackground customValue)
        {
            if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
            {
                return;
            }

            using (new UndoTransaction(UndoRedoManager, "OnApplyCustomEntityExecute"))
            {
                // Unlike the font overloads, the background is set on every selected cell whatever
                // its content type, because Background belongs to the cell itself.
                SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x =>
                {
                    x.Background.SetValuesUndoable(customValue.CloneByProto(), null);
                });
            }

            ApplyBackgroundOptions(customValue, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<CellBackground> template)
        {
            if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
            {
                return;
            }

            using (new UndoTransaction(UndoRedoManager, "OnApplyTemplateExecute"))
            {
                SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x =>
                {
                    x.Background.SetValuesUndoable(null, template.CloneByProto());
                });
            }

            ApplyBackgroundOptions(null, template.Id);
        }

        /// <summary>
        /// Same bookkeeping as the font and background helpers, but for ConfigEditorBorderDialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyBorderOptions(BorderOptions entity, int templateId)
        {
            ConfigEditorBorderDialog.I.LastAppliedCustomBorder = entity;
            ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId = templateId;
            ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder = templateId != 0;
            ConfigEditorBorderDialog.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyCustomEntityExecute(BorderOptions entity)
        {
            if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
            {
                return;
            }

            using (new UndoTransaction(UndoRedoManager, ""))
            {
                // Borders are applied per stats table rather than per cell. Each table of the page
                // sets the border on its own selected cells, so the page delegates and does not
                // walk the cells itself.
                SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x =>
                {
                    x.SetBorderToSelectedCells(entity, null);
                });
            }

            ApplyBorderOptions(entity, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnApplyTemplateExecute(Template<BorderOptions> template)
        {
            if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
            {
                return;
            }

            using (new UndoTransaction(UndoRedoManager, ""))
            {
                SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x =>
                {
                    // The template is handed to each table as it is, with no CloneByProto call,
                    // unlike the font and background overloads.
                    x.SetBorderToSelectedCells(null, template);
                });
            }

            ApplyBorderOptions(null, template.Id);
        }

        #endregion

        #region Constructors
        /// <summary>
        /// The commands, the style dialogs, the add-table dialog and the filters to drag in; the
        /// panels open as the user left them.
        /// </summary>
        public EditorViewModel()
        {
            // Commands are built before the dialogs. Their lambdas read properties only when
            // invoked, so they do not depend on the fields set below.
            InitializeCommands();
            FontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>();
            BackgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>();
            EditorBorderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>();
            // The dialog receives this instance as its IAddTable, so confirming it calls back into
            // AddTable with the chosen column and row counts.
            AddTableDialog = new AddTableDialogViewModel(this);
            // If Workflow has no Filter repository, or its list is null, the tree is built from an
            // empty list instead of null.
            FiltersTree = new MultiEntityRootFolder<Filter>(Workflow.Get<Repository<Filter>>()?.ListObjects ?? new System.Collections.Generic.List<Filter>());
            // These restore the panel layout saved by OnParentWindowClosing the last time an
            // editor window closed.
            IsFiltersPanelCollapsed = ConfigPopupHudEditor.I.IsFiltersPanelCollapsed;
            IsPropertiesPanelCollapsed = ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeCommands()
        {
            // CanExecute uses a null-conditional check compared with true, so a missing manager
            // disables the command. Execute dereferences the manager directly and assumes
            // CanExecute was checked first, as OnKeyPressed does.
            UndoCommand = new RelayCommand(() => UndoRedoManager.Undo(), () => UndoRedoManager?.HasUndoOperations == true);
            RedoCommand = new RelayCommand(() => UndoRedoManager.Redo(), () => UndoRedoManager?.HasRedoOperations == true);

            SwitchIsCollapsedPropertiesCommand = new RelayCommand(() => IsPropertiesPanelCollapsed = !IsPropertiesPanelCollapsed);
            SwitchIsCollapsedFiltersCommand = new RelayCommand(() => IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed);
            // Preview stays disabled in this class because PreviewCanExecute returns false.
            // Derived view models turn it on by overriding the two virtual methods.
            PreviewCommand = new RelayCommand(() => PreviewExecute(), () => PreviewCanExecute());
        }

        #endregion

        #region ICommands

        public ICommand PreviewCommand { get; set; }

        public ICommand SwitchIsCollapsedPropertiesCommand { get; set; }

        public ICommand SwitchIsCollapsedFiltersCommand { get; set; }

        public ICommand UndoCommand { get; set; }

        public ICommand RedoCommand { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UndoExecute()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void PreviewExecute()
        {
        }

        /// <summary>
        /// Returning false keeps PreviewCommand unavailable unless a subclass overrides this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool PreviewCanExecute()
        {
            return false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Part of IAddTable, called from AddTableDialog. The counts are forwarded together with
        /// two leading zero arguments; for example AddTable(3, 2) executes the command with
        /// CreateTableCommandParameter(0, 0, 3, 2). Nothing happens when the selected popup has no
        /// selected stat page.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTable(int columns, int rows)
        {
            if (SelectedPopup.SelectedStatPage != null)
            {
                SelectedPopup.SelectedStatPage.CreateTableInCenterCommand.Execute(new CreateTableCommandParameter(0, 0, columns, rows));
            }
        }

        #endregion

        #region EventHandlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnItemInWorkingAreaSelected(ViewModelBase item)
        {
            // Selects the nearest enclosing PopupViewModel of the clicked item. When none is found
            // the result is null, and the setter then falls back to RootPopup.
            SelectedPopup = ViewModelTreeHelper.FindParent<PopupViewModel>(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnStatPageItemRemoved(StatPageItemViewModel removedItem)
        {
            // Acts only when the removed item held the currently selected popup, so the selection
            // never keeps pointing at a popup that is gone. The search starts from the removed
            // item's wrapper, which gives the popup that contained it.
            if (removedItem.Content is PopupViewModel && SelectedPopup == removedItem.Content)
            {
                SelectedPopup = ViewModelTreeHelper.FindParent<PopupViewModel>(removedItem);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnParentWindowClosing()
        {
            // The config is written only when at least one panel state differs from what is
            // stored, so closing the window without toggling a panel does not save.
            if (ConfigPopupHudEditor.I.IsFiltersPanelCollapsed != IsFiltersPanelCollapsed
                || ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed != IsPropertiesPanelCollapsed)
            {
                ConfigPopupHudEditor.I.IsFiltersPanelCollapsed = IsFiltersPanelCollapsed;
                ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed = IsPropertiesPanelCollapsed;
                ConfigPopupHudEditor.I.Save();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OnKeyPressed(KeyEventArgs e)
        {
            // The check requires Control alone. Because Keyboard.Modifiers must equal Control
            // exactly, Ctrl+Shift+Z does not match. The method returns true whether or not an undo
            // ran, including when no history exists.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
            {
                if (UndoCommand.CanExecute(null))
                {
                    UndoCommand.Execute(null);
                }

                return true;
            }

            // Mirrors the undo branch: Ctrl alone plus Y triggers redo when it is available and
            // returns true in either case.
            if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
            {
                if (RedoCommand.CanExecute(null))
                {
                    RedoCommand.Execute(null);
                }

                return true;
            }

            if (e.Key == Key.Delete)
            {
                // Delete acts on the root popup's selected stat page, not on SelectedPopup. Unlike
                // the undo and redo shortcuts, it returns false even after running the delete
                // command.
                RootPopup?.SelectedStatPage?.DeleleSelectedItemsCommand.Execute(null);
                return false;
            }

            return false;
        }

        #endregion
    }
}
