/*
 * Keeps nine position flags, one per cell of a three-by-three grid, in step with a WPF
 * VerticalAlignment and HorizontalAlignment pair. Each flag setter raises PropertyChanged, which
 * the constructor routes to HandlePropertyChanged. While at least one flag is true, that handler
 * derives the row and column from the flags, raises PreviewAlignmentChanged, stores the pair, then
 * raises AlignmentChanged. Align and the two-argument constructor work the other way: they clear
 * every flag and set the one cell matching the given pair, which starts the same chain.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class AlignmentDialogViewModel : ObservableObject
    {
        #region Fields
        /// <summary>
        /// Raised after VerticalAlignment and HorizontalAlignment have been updated from the flags;
        /// the arguments carry the same derived pair.
        /// </summary>
        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> AlignmentChanged;
        /// <summary>
        /// Raised before the stored pair is updated, so a handler still reads the previous values
        /// from VerticalAlignment and HorizontalAlignment while the arguments hold the new ones.
        /// </summary>
        public event Action<AlignmentDialogViewModel, AlignmentDialogChangedEventArgs> PreviewAlignmentChanged;
        bool isAlignedFieldSet;

        /// <summary>
        /// The first word of each name is the row and the second the column. When several flags are
        /// true, the getters below take the first match in Top, Center, Bottom and Left, Center,
        /// Right order.
        /// </summary>
        bool _isTopLeft;
        bool _isTopCenter;
        bool _isTopRight;
        bool _isCenterLeft;
        bool _isCenterCenter;
        bool _isCenterRight;
        bool _isBottomLeft;
        bool _isBottomCenter;
        bool _isBottomRight;

        /// <summary>
        /// Last pair derived from the flags; it stays unchanged while every flag is false.
        /// </summary>
        VerticalAlignment _verticalAlignment;
        HorizontalAlignment _horizontalAlignment;
        /// <summary>
        /// Re-entrancy guards: a flag change made by an event's handler still updates the stored
        /// pair, but it does not raise that same event again.
        /// </summary>
        bool _isChangeFired;
        bool _isPreviewChangeFired;
        #endregion

        #region Properties
        public bool IsTopLeft
        {
            get
            {
                return _isTopLeft;
            }
            set
            {
                _isTopLeft = value;
                RaisePropertyChanged("IsTopLeft");
            }
        }
        public bool IsTopCenter
        {
            get
            {
                return _isTopCenter;
            }
            set
            {
                _isTopCenter = value;
                RaisePropertyChanged("IsTopCenter");
            }
        }

        public bool IsTopRight
        {
            get
            {
                return _isTopRight;
            }
            set
            {
                _isTopRight = value;
                RaisePropertyChanged("IsTopRight");
            }
        }

        public bool IsCenterLeft
        {
            get
            {
                return _isCenterLeft;
            }
            set
            {
                _isCenterLeft = value;
                RaisePropertyChanged("IsCenterLeft");
            }
        }

        public bool IsCenterCenter
        {
            get
            {
                return _isCenterCenter;
            }
            set
            {
                _isCenterCenter = value;
                RaisePropertyChanged("IsCenterCenter");
            }
        }

        public bool IsCenterRight
        {
            get
            {
                return _isCenterRight;
            }
            set
            {
                _isCenterRight = value;
                RaisePropertyChanged("IsCenterRight");
            }
        }

        public bool IsBottomLeft
        {
            get
            {
                return _isBottomLeft;
            }
            set
            {
                _isBottomLeft = value;
                RaisePropertyChanged("IsBottomLeft");
            }
        }

        public bool IsBottomCenter
        {
            get
            {
                return _isBottomCenter;
            }
            set
            {
                _isBottomCenter = value;
                RaisePropertyChanged("IsBottomCenter");
            }
        }

        public bool IsBottomRight
        {
            get
            {
                return _isBottomRight;
            }
            set
            {
                _isBottomRight = value;
                RaisePropertyChanged("IsBottomRight");
            }
        }

        /// <summary>
        /// Fluent form of ApplyAlignment that returns this instance so the call can be chained.
        /// </summary>
        public AlignmentDialogViewModel Align(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            ApplyAlignment(vertical, horizontal);

            return this;
        }

        /// <summary>
        /// Example: (Bottom, Center) clears all flags, then sets IsBottomCenter, whose
        /// PropertyChanged raises PreviewAlignmentChanged with (Bottom, Center), stores that pair
        /// and raises AlignmentChanged. A pair containing Stretch matches no branch, so every flag
        /// ends false, nothing is raised and the stored pair keeps its old value.
        /// </summary>
        private void ApplyAlignment(VerticalAlignment vertical, HorizontalAlignment horizontal)
        {
            isAlignedFieldSet = true;
            // Writes the backing fields directly, so the cleared cells raise no notification and
            // only the flag set below starts the event chain.
            SetAll(false);

            if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Left)
                IsTopLeft = true;
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Center)
                IsTopCenter = true;
            else if (vertical == VerticalAlignment.Top && horizontal == HorizontalAlignment.Right)
                IsTopRight = true;
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Left)
                IsCenterLeft = true;
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Center)
                IsCenterCenter = true;
            else if (vertical == VerticalAlignment.Center && horizontal == HorizontalAlignment.Right)
                IsCenterRight = true;
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Left)
                IsBottomLeft = true;
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Center)
                IsBottomCenter = true;
            else if (vertical == VerticalAlignment.Bottom && horizontal == HorizontalAlignment.Right)
                IsBottomRight = true;

            isAlignedFieldSet = false;
        }

        private void SetAll(bool value)
        {
            _isTopLeft = value;
            _isTopCenter = value;
            _isTopRight = value;
            _isCenterLeft = value;
            _isCenterCenter = value;
            _isCenterRight = value;
            _isBottomLeft = value;
            _isBottomCenter = value;
            _isBottomRight = value;
        }

        /// <summary>
        /// Plain storage without change notification. Writing these does not touch the flags, and
        /// HandlePropertyChanged overwrites both on the next flag change while any flag is true.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get { return _verticalAlignment; } set { _verticalAlignment = value; } }
        public HorizontalAlignment HorizontalAlignment { get { return _horizontalAlignment; } set { _horizontalAlignment = value; } }

        #endregion


        public AlignmentDialogViewModel()
        {
            // Wiring this handler makes every flag setter drive the event chain; the two-argument
            // constructor runs it first through this().
            PropertyChanged += HandlePropertyChanged;
        }

        /// <summary>
        /// Runs before any caller can subscribe to the events, so only the stored pair is set.
        /// </summary>
        public AlignmentDialogViewModel(VerticalAlignment vertical, HorizontalAlignment horizontal) : this()
        {
            ApplyAlignment(vertical, horizontal);
        }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All nine flag names contain "Is"; notifications for names without it are ignored.
            if (!e.PropertyName.Contains("Is"))
                return;

            // Clearing a flag while all the others are false stops here, so both events fire only
            // while a cell is selected.
            if (!IsAnyAligned())
                return;

            Fire();

            VerticalAlignment = GetVerticalAlignment();
            HorizontalAlignment = GetHorizontalAlignment();
            FireAlignmentChanged();
        }

        private bool IsAnyAligned()
        {
            if (IsTopLeft ||
                IsTopCenter ||
                IsTopRight ||
                IsCenterLeft ||
                IsCenterCenter ||
                IsCenterRight ||
                IsBottomLeft ||
                IsBottomCenter ||
                IsBottomRight)
            {
                return true;
            }

            return false;
        }

        private void Fire()
        {
            if (_isPreviewChangeFired)
                return;

            _isPreviewChangeFired = true;
            PreviewAlignmentChanged?.Invoke(this, new AlignmentDialogChangedEventArgs(GetVerticalAlignment(), GetHorizontalAlignment()));
            _isPreviewChangeFired = false;
        }

        /// <summary>
        /// Maps the column of the first true flag to a HorizontalAlignment.
        /// </summary>
        private HorizontalAlignment GetHorizontalAlignment()
        {
            if (IsTopLeft || IsCenterLeft || IsBottomLeft)
                return HorizontalAlignment.Left;

            if (IsTopCenter || IsCenterCenter || IsBottomCenter)
                return HorizontalAlignment.Center;

            if (IsTopRight || IsCenterRight || IsBottomRight)
                return HorizontalAlignment.Right;

            // У компонента ни один HorizontalAlignment не указан, поэтому
            // возвращаем растягивающийся
            return HorizontalAlignment.Stretch;
        }


        private VerticalAlignment GetVerticalAlignment()
        {
            if (IsTopLeft || IsTopCenter || IsTopRight)
                return VerticalAlignment.Top;

            if (IsCenterLeft || IsCenterCenter || IsCenterRight)
                return VerticalAlignment.Center;

            if (IsBottomLeft || IsBottomCenter || IsBottomRight)
                return VerticalAlignment.Bottom;

            // У компонента ни один VerticalAlignment не указан, поэтому
            // возвращаем растягивающийся
            return VerticalAlignment.Stretch;
        }

        private void FireAlignmentChanged()
        {
            if (_isChangeFired)
                return;

            _isChangeFired = true;
            AlignmentChanged?.Invoke(this, new AlignmentDialogChangedEventArgs(GetVerticalAlignment(), GetHorizontalAlignment()));
            _isChangeFired = false;
        }
    }
}
