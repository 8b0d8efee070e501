/*
 * View model for the text cell of a popup HUD editor that copies a TextCellContent into bindable
 * properties and writes them back. SetModel loads the fields while the modelChangting flag is
 * raised, so the Text setter does not push undo steps during loading. GetModel writes the edited
 * values into a given or new model. Color ranges and the color filter are built lazily from Model.
 * The popup dialog is created from Model when the popup flag turns on, so Model must be set before
 * SetModel runs, as the constructor does.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewModel : global::Common.ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
    {
        readonly UndoRedoManager undoRedoManager;
        /// <summary>
        /// Raised only inside SetModel; while it is true, Text changes are not recorded for undo.
        /// </summary>
        bool modelChangting = false;
        string text;
        TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
        ListViewModel<ColorRange, ColorRangeViewModel> colorRangesViewModel;
        SelectableMultiEntityViewModel<Filter> filterToGetColors;

        System.Windows.VerticalAlignment verticalAlignment;
        System.Windows.HorizontalAlignment horizontalAlignment;

        bool isPopupAssigned;
        AssignedPopupDialogViewModel assignedPopupDialog;

        /// <summary>
        /// The manager is set before the model is read, as the font takes it; a caption the user
        /// has just started typing opens in edit mode.
        /// </summary>
        public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManager, object parent, bool isInEditMode)
        {
            this.undoRedoManager = undoRedoManager;
            Parent = parent;
            Model = model;
            SetModel(model);
            IsInEditMode = isInEditMode;
        }

        public override void SetModel(TextCellContent model)
        {
            modelChangting = true; // Can't use mEditCharBuf in Text becouse we need to skip Undo-Redo set

            Text = model?.Text;

            try
            {
                // An invalid or missing template falls back to a new template around
                // FontOptions.Default, and the catch below gives the same fallback when IsValid
                // throws InvalidOperationException.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model?.TemplatableFontOptions?.IsValid() ?? false ? model.TemplatableFontOptions : new Templatable<FontOptions>(global::ZenreVex.Model.FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
            }
            catch (InvalidOperationException)
            {
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(global::ZenreVex.Model.FontOptions.Default), x => new FontOptionsViewModel(x), undoRedoManager);
            }

            // With a null model, alignment and popup state keep their current values.
            if (model != null)
            {
                HorizontalAlignment = model.HorizontalAlignment;
                VerticalAlignment = model.VerticalAlignment;
                IsPopupAssigned = model.IsPopupAssigned;
            }

            modelChangting = false;
        }

        public override TextCellContent GetModel(TextCellContent model)
        {
            if (model == null)
            {
                model = new TextCellContent();
            }

            model.Text = Text;

            // An empty color range list is stored as null, so the model tells no ranges and zero
            // ranges apart the same way.
            model.ColorRanges = (ColorRanges?.GetModel());
            if (model.ColorRanges?.Count == 0)
                model.ColorRanges = null;

            // An Id of 0 marks that no filter is chosen for the colors.
            model.ColorRangesDependancyId = FilterToGetColors?.GetModel()?.Id ?? 0;

            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;

            // The popup counts as assigned only when the flag is on and the dialog holds a nonzero
            // id; for example, the flag on with id 0 saves false.
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;

            // When the popup is not assigned, AssignedPopupId is left as it already was in the
            // target model.
            if (model.IsPopupAssigned)
            {
                model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
            }

            model.TemplatableFontOptions = FontOptions.GetModelOrNull();

            return model;
        }

        public string Text
        {
            get { return text; }

            set
            {
                // The old value is captured before assignment, so the undo step restores it; for
                // example, changing "A" to "B" pushes an operation that sets Text back to "A".
                // Equal values push nothing, but the change notice is still raised.
                if (!modelChangting && undoRedoManager != null && value != text)
                {
                    string textBuf = text;
                    undoRedoManager.Push(new UndoRedoOperation<TextCellContentViewModel>(x => x.Text = textBuf), this, "");
                }

                text = value;
                RaisePropertyChanged("Text");
            }
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get { return fontOptions; }

            set
            {
                fontOptions = value;
                RaisePropertyChanged("FontOptions");
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            get 
            {
                // Built on first read from Model.ColorRanges, or from an empty list when the model
                // has none; this reads Model, so Model must be set first.
                if (colorRangesViewModel == null)
                {
                    colorRangesViewModel = new ListViewModel<ColorRange, ColorRangeViewModel>( Model.ColorRanges ?? new System.Collections.Generic.List<ColorRange>(), null, null);
                }
                return colorRangesViewModel;
            }

            set
            {
                colorRangesViewModel = value;
                RaisePropertyChanged("ColorRanges");
            }
        }

        public SelectableMultiEntityViewModel<Filter> FilterToGetColors
        {
            get
            {
                if (filterToGetColors == null)
                {
                    // Built on first read by resolving the stored dependency id to a Filter
                    // entity.
                    filterToGetColors = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true);
                }
                return filterToGetColors;
            }

            set
            {
                filterToGetColors = value;
                RaisePropertyChanged("FilterToGetColors");
            }
        }

        public System.Windows.VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged("VerticalAlignment");
            }
        }

        public System.Windows.HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged("HorizontalAlignment");
            }
        }

        public bool IsPopupAssigned
        {
            get { return isPopupAssigned; }
            set
            {
                isPopupAssigned = value;
                if (value)
                {
                    // Created only once, from Model.AssignedPopupId; turning the flag off keeps
                    // the dialog and its selected id.
                    if (AssignedPopupDialog == null)
                    {
                        AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                    }
                }
                RaisePropertyChanged("IsPopupAssigned");
            }
        }

        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            get { return assignedPopupDialog; }
            set
            {
                assignedPopupDialog = value;
                RaisePropertyChanged("AssignedPopupDialog");
            }
        }

        string mEditCharBuf;
        public string EditableCharBuf
        {
            get { return mEditCharBuf; }
            // Raises no change notice, so bindings are not told when this buffer changes.
            set
            {
                mEditCharBuf = value;
            }
        }

        bool mIsInEditMode;
        public bool IsInEditMode
        {
            get { return mIsInEditMode; }
            set
            {
                // Notifies only on an actual change, so setting the same value raises nothing.
                if (value != mIsInEditMode)
                {
                    mIsInEditMode = value;
                    RaisePropertyChanged("IsInEditMode");
                }
            }
        }

        public override string ToString()
        {
            // A null Text gives the literal string "null" rather than a null reference.
            return Text ?? "null";
        }
    }
}
