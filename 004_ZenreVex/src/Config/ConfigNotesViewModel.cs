/*
 * Exposes the note display settings of a ConfigNotes model as bindable properties for an editor
 * view. SetModel copies the font sizes directly and wraps every colour in a new
 * ColorDialogViewModel. GetModel writes the edited values back by reading each wrapper's
 * SelectedColor. SetModel must run before GetModel, since the colour wrappers only exist after it.
 */
using ZenreVex.Common;
using ZenreVex.DataView;
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Config
{
    public class ConfigNotesViewModel : ConfigViewModelBase<ConfigNotes>
    {
        /// <summary>
        /// Replaces each colour wrapper rather than updating it, so views bound to the old
        /// ColorDialogViewModel instances pick up the new objects through the raised change
        /// notifications.
        /// </summary>
        public override void SetModel(ConfigNotes model)
        {
            NotesFontSize = model.NotesFontSize;
            NotesForeground = new ColorDialogViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;

            DateForeground = new ColorDialogViewModel(model.DateForeground);

            Background = new ColorDialogViewModel(model.Background);
            SeparatorBrush = new ColorDialogViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new ColorDialogViewModel(model.StatNoteMarkerBrush);
        }

        /// <summary>
        /// Mutates and returns the same instance it is given, so the caller's model holds the
        /// edited values; no new ConfigNotes is created.
        /// </summary>
        public override ConfigNotes GetModel(ConfigNotes model)
        {
            model.NotesFontSize = NotesFontSize;
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;

            model.DateForeground = DateForeground.SelectedColor;

            model.Background = Background.SelectedColor;

            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;

            return model;
        }

        List<double> availableFontSizes;

        /// <summary>
        /// Unlike the other properties, the setter raises no change notification, so a list
        /// assigned after a view has bound to it is not announced.
        /// </summary>
        public List<double> AvailableFontSizes
        {
            get { return availableFontSizes; }
            set { availableFontSizes = value; }
        }

        double notesFontSize;

        /// <summary>
        /// Not checked against AvailableFontSizes; any double is stored and later written to the
        /// model.
        /// </summary>
        public double NotesFontSize
        {
            get { return notesFontSize; }
            set { notesFontSize = value; RaisePropertyChanged("NotesFontSize"); }
        }

        ColorDialogViewModel notesForeground;

        public ColorDialogViewModel NotesForeground
        {
            get { return notesForeground; }
            set
            {
                notesForeground = value;
                RaisePropertyChanged("NotesForeground");
            }
        }

        double dateFontSize;

        public double DateFontSize
        {
            get { return dateFontSize; }
            set { dateFontSize = value; RaisePropertyChanged("DateFontSize"); }
        }

        ColorDialogViewModel dateForeground;

        public ColorDialogViewModel DateForeground
        {
            get { return dateForeground; }
            set
            {
                dateForeground = value;
                RaisePropertyChanged("DateForeground");
            }
        }

        ColorDialogViewModel background;

        public ColorDialogViewModel Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged("Background");
            }
        }

        ColorDialogViewModel separatorBrush;

        public ColorDialogViewModel SeparatorBrush
        {
            get { return separatorBrush; }
            set
            {
                separatorBrush = value;
                RaisePropertyChanged("SeparatorBrush");
            }
        }

        ColorDialogViewModel statNoteMarkerBrush;

        public ColorDialogViewModel StatNoteMarkerBrush
        {
            get { return statNoteMarkerBrush; }
            set
            {
                statNoteMarkerBrush = value;
                RaisePropertyChanged("StatNoteMarkerBrush");
            }
        }

        /// <summary>
        /// Holds a visual element for display; neither SetModel nor GetModel reads it, so it plays
        /// no part in copying the model.
        /// </summary>
        FrameworkElement preview;

        public FrameworkElement Preview
        {
            get { return preview; }
            set { preview = value; RaisePropertyChanged("Preview"); }
        }
    }
}
