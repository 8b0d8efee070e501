/*
 * Builds a table cell's visuals in code from the StatsTableCellViewModel in its DataContext, and
 * keeps them in step with that view model. On initialization it copies the size limits and
 * padding, adds a content presenter and subscribes to the view model's property changes and its
 * background value changes. Each later change adds, removes or updates one child element: a
 * background border, a selection or focus overlay border, or a display-options marker. Loaded
 * re-subscribes and Unloaded unsubscribes, so the handlers follow the element in and out of the
 * visual tree. Child order and ZIndex decide layering: the background sits under the content, and
 * the overlays sit above it.
 */
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableCellViewManual : SimpleGrid
    {
        /// <summary>
        /// Caches the DataContext cast on the first successful read, so a later DataContext change
        /// is not seen. If the cast yields null, nothing is cached and the next read tries again.
        /// </summary>
        private StatsTableCellViewModel ViewModel
        {
            get { return _viewModel ?? (_viewModel = this.DataContext as StatsTableCellViewModel); }
        }

        /// <summary>
        /// One converter instance is shared by every cell. It converts the border brush string
        /// bound in UpdateBackground.
        /// </summary>
        private static StringOrNullToBrushConverter _statsTableBorderBrushConverter = new StringOrNullToBrushConverter();

        private StatsTableCellViewModel _viewModel;

        /// <summary>
        /// This border is for cell selection
        /// </summary>
        private Border _bluredSelectionBorder;

        /// <summary>
        /// This border is for cell selection
        /// </summary>
        private Border _selectionBorder;

        /// <summary>
        /// True only while _selectionBorder is in Children. The show and hide methods keep at most
        /// one of the two overlays shown at a time.
        /// </summary>
        private bool _isSelectionShown;

        private bool _isBluredSelectionShown;

        /// <summary>
        /// Non-null exactly while the marker rectangle is in Children.
        /// </summary>
        private Rectangle _displayOptionsMarker;

        private ContentPresenter _contentPresenter;
        /// <summary>
        /// This border is used to handle background of cell
        /// </summary>
        public Border RootBorder;

        /// <summary>
        /// Needs DataContext to already hold a StatsTableCellViewModel with a non-null Background,
        /// or the calls below throw. UpdateBackground runs before the presenter exists, so any
        /// background border lands at index 0 and the presenter added later is drawn above it.
        /// </summary>
        protected override void OnInitialized(EventArgs e1)
        {
            base.OnInitialized(e1);
            DragDropController.SetIsDragSource(this, true);
            this.Background = Brushes.Transparent;
            UpdateBackground();
            this.MinWidth = ViewModel.MinWidth;
            this.MinHeight = ViewModel.MinHeight;
            // These subscriptions are repeated in OnLoaded, which removes each handler before
            // adding it, so the handlers are never attached twice.
            ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
            ViewModel.Background.ValueChanged += this.Background_ValueChanged;
            this.Unloaded += OnUnloaded;
            this.Loaded += OnLoaded;
            DragDropController.SetIsDropTarget(this, true);
            this.AllowDrop = true;
            _contentPresenter = new ContentPresenter();
            _contentPresenter.Margin = ViewModel.Padding;
            Children.Add(_contentPresenter);
            _contentPresenter.Content = ViewModel.Content;
            this.SizeChanged += this.OnSizeChanged;
        }

        private void Background_ValueChanged(CellBackgroundViewModel bg)
        {
            UpdateBackground();
        }

        /// <summary>
        /// Pushes the rendered size back to the view model on every layout size change.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            ViewModel.ActualHeight = this.ActualHeight;
            ViewModel.ActualWidth = this.ActualWidth;
        }

        /// <summary>
        /// Dispatches on the changed property's name, and only one branch runs per notification.
        /// BorderThickness is matched by a literal string rather than nameof.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewModel.MinHeight))
            {
                MinHeight = ViewModel.MinHeight;
            }
            else if (e.PropertyName == nameof(ViewModel.MinWidth))
            {
                MinWidth = ViewModel.MinWidth;
            }
            else if (e.PropertyName == nameof(ViewModel.IsFocused))
            {
                FocusControlOverlayVisualization(ViewModel.IsFocused);
            }
            else if (e.PropertyName == nameof(ViewModel.IsSelected))
            {
                SelectControlOverlayVisualization(ViewModel.IsSelected);
            }
            else if (e.PropertyName == nameof(ViewModel.Content))
            {
                UpdateContent(ViewModel.Content);
            }
            else if (e.PropertyName == nameof(ViewModel.IsDisplayOptionsMarkerShown))
            {
                ManageDisplayOptionsMarkerVisualization();
            }
            else if (e.PropertyName == nameof(ViewModel.Padding))
            {
                HandlePaddingChanges();
            }
            else if (e.PropertyName == nameof(ViewModel.IsHighLighted))
            {
                HandleIsHighLightedChange();
            }
            else if (e.PropertyName == nameof(ViewModel.Background) || 
                e.PropertyName == "BorderThickness")
            {
                UpdateBackground();
            }
            else if (e.PropertyName == nameof(ViewModel.ColumnSpan) ||
                     e.PropertyName == nameof(ViewModel.RowSpan))
            {
                // A span change alters the cell's footprint, so the enclosing StatsTableGrid is
                // told to redraw. If there is no such ancestor, nothing happens.
                StatsTableGrid grid = this.FindParent<StatsTableGrid>();
                grid?.InvalidateVisual();
            }
        }

        private void HandleIsHighLightedChange()
        {
            // Highlighting uses the same overlay as selection, so a selected cell keeps the overlay
            // when its highlight is cleared.
            SelectControlOverlayVisualization(ViewModel.IsHighLighted || ViewModel.IsSelected);
        }

        private void HandlePaddingChanges()
        {
            if (_contentPresenter != null)
            {
                _contentPresenter.Margin = ViewModel.Padding;
            }
        }

        /// <summary>
        /// Adding and removing are idempotent: a second show or hide request returns early, so the
        /// marker is never duplicated.
        /// </summary>
        private void ManageDisplayOptionsMarkerVisualization()
        {
            if (ViewModel.IsDisplayOptionsMarkerShown)
            {
                if (_displayOptionsMarker != null)
                {
                    return;
                }
                _displayOptionsMarker = CreateRectangleMarker();
                Children.Add(_displayOptionsMarker);
            }
            else
            {
                if (_displayOptionsMarker == null)
                {
                    return;
                }
                Children.Remove(_displayOptionsMarker);
                _displayOptionsMarker = null;
            }
        }

        /// <summary>
        /// Null content removes the presenter altogether. Non-null content reuses the presenter, or
        /// appends a new one at the end of Children, so it then sits above any background border.
        /// </summary>
        private void UpdateContent(ViewModelBase contentViewModel)
        {
            // Init null content and display it
            if (contentViewModel != null)
            {
                if (_contentPresenter == null)
                {
                    _contentPresenter = new ContentPresenter();
                    Children.Add(_contentPresenter);
                }
                _contentPresenter.Content = contentViewModel;
            }
            else
            {
                if (_contentPresenter != null)
                {
                    Children.Remove(_contentPresenter);
                    _contentPresenter = null;
                }
            }
        }

        /// <summary>
        /// Focus shows the border made with isFocused false, which has no fill, and
        /// ShowBluredSelection removes the selection overlay first. Losing focus restores the
        /// filled selection overlay if the cell is still selected.
        /// </summary>
        private void FocusControlOverlayVisualization(bool value)
        {
            if (value)
            {
                ShowBluredSelection();
            }
            else
            {
                HideBluredSelection();
                if (ViewModel.IsSelected)
                {
                    ShowSelectionOverlay();
                }
            }
        }

        /// <summary>
        /// Used for both selection and highlight changes. The overlay is removed whenever false is
        /// passed.
        /// </summary>
        private void SelectControlOverlayVisualization(bool value)
        {
            if (value)
            {
                ShowSelectionOverlay();
                return;
            }
            HideSelectionOverlay();
        }

        /// <summary>
        /// Non-hit-testable, so clicks and drags reach the cell underneath. ZIndex 100 keeps it
        /// above the content and background. The two-way binding keeps the thickness tied to
        /// SelectionBorderThickness after creation.
        /// </summary>
        private Border CreateSelectionBorder(bool isFocused)
        {
            Border selectionBorder = new Border()
            {
                BorderThickness = ViewModel.SelectionBorderThickness,
                BorderBrush = (Brush)FindResource("Accent400"),
            };
            selectionBorder.Background = isFocused ? (Brush)FindResource("SelectedCellBrush") : null;
            selectionBorder.IsHitTestVisible = false;
            selectionBorder.SetBinding(Border.BorderThicknessProperty, new Binding(nameof(ViewModel.SelectionBorderThickness)) { Source = DataContext, Mode = BindingMode.TwoWay });
            Panel.SetZIndex(selectionBorder, 100);
            return selectionBorder;
        }

        /// <summary>
        /// Makes an 11×11 square in the top-right corner. The -5 right and top margins push it
        /// about halfway past the cell's corner.
        /// </summary>
        private Rectangle CreateRectangleMarker()
        {
            Rectangle result = new Rectangle
            {
                Width = 11,
                Height = 11,
                Margin = new Thickness(0, -5, -5, 0),
                Fill = (Brush)FindResource("Accent400"),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top
            };

            if (ViewModel.IsDisplayOptionsHidden)
            {
                result.ToolTip = "Locked";
            }
            else
            {
                result.ToolTip = new DisplayOptionsDescriptionView(ViewModel.DisplayOptions);
            }
            // Raises this cell's item container in the parent ItemsControl to ZIndex 1000, so
            // neighbouring cells don't cover the overhanging marker. An ItemsControl ancestor is
            // required here.
            Panel.SetZIndex(this.FindParent<ItemsControl>().ItemContainerGenerator.ContainerFromItem(DataContext).Cast<UIElement>(), 1000);
            return result;
        }

        #region Background
        /// <summary>
        /// The border exists only while there is a visible background or a non-default thickness.
        /// For example, a "Transparent" or null background with default thickness removes it. A
        /// "Red" background with default thickness keeps it with a thickness of 0.2.
        /// </summary>
        private void UpdateBackground()
        {
            if ((ViewModel.Background?.Value?.Background == "Transparent" ||
                ViewModel.Background?.Value?.Background == null) &&
                ViewModel.BorderThickness.IsDefault())
            {
                if (RootBorder != null)
                {
                    // Background
                    if (Children.Contains(RootBorder))
                    {
                        Children.Remove(RootBorder);
                    }

                    RootBorder = null;
                }
            }
            else
            {

                RootBorder = RootBorder ?? new Border();
                if (!Children.Contains(RootBorder))
                {
                    // Inserting at the presenter's index places the border just before the
                    // content, so the content draws on top of it. With no presenter, the border is
                    // appended.
                    int index = Children.Count;
                    if (_contentPresenter != null && Children.Contains(_contentPresenter))
                    {
                        index = Children.IndexOf(_contentPresenter);
                    }
                    Children.Insert(index, RootBorder);
                }
                
                // The bindings have no Source, so they resolve against the cell's DataContext and
                // follow later value changes on their own.
                RootBorder.SetBinding(Panel.BackgroundProperty, new Binding("Background.Value.Background"));
                RootBorder.SetBinding(Border.BorderBrushProperty, new Binding("Border.Value.BorderBrush") { Converter = _statsTableBorderBrushConverter });
                RootBorder.BorderThickness = ViewModel.BorderThickness.IsDefault() ? new Thickness(0.2) : ViewModel.BorderThickness;
            }
        }
        #endregion

        #region Selection
        /// <summary>
        /// Clears the flag and reference only when the border was actually found in Children.
        /// Otherwise the state is left as it was.
        /// </summary>
        private void HideSelectionOverlay()
        {
            if (!_isSelectionShown)
            {
                return;
            }
            if (!Children.Contains(_selectionBorder))
            {
                return;
            }
            Children.Remove(_selectionBorder);
            _isSelectionShown = false;
            _selectionBorder = null;
        }

        private void ShowSelectionOverlay()
        {
            // While the focus overlay is shown, selection is not drawn.
            // FocusControlOverlayVisualization restores it once focus is lost.
            if (_isSelectionShown || _isBluredSelectionShown)
            {
                return;
            }
            _selectionBorder = _selectionBorder ?? CreateSelectionBorder(true);
            Children.Add(_selectionBorder);
            _isSelectionShown = true;
        }

        private void HideBluredSelection()
        {
            if (!_isBluredSelectionShown)
            {
                return;
            }
            if (!Children.Contains(_bluredSelectionBorder))
            {
                return;
            }
            Children.Remove(_bluredSelectionBorder);
            _isBluredSelectionShown = false;
            _bluredSelectionBorder = null;
        }

        private void ShowBluredSelection()
        {
            if (_isBluredSelectionShown)
            {
                return;
            }
            // Removing the selection overlay first keeps only one overlay in Children.
            HideSelectionOverlay();
            _bluredSelectionBorder = _bluredSelectionBorder ?? CreateSelectionBorder(false);
            Children.Add(_bluredSelectionBorder);
            _isBluredSelectionShown = true;
        }
        #endregion Selection

        /// <summary>
        /// Detaches the handlers so the view model holds no reference to an unloaded cell.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
            ViewModel.Background.ValueChanged -= this.Background_ValueChanged;
        }

        /// <summary>
        /// Removing before adding guarantees a single subscription, whether the handlers were
        /// already attached by OnInitialized or detached by a previous Unloaded.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PropertyChanged -= this.ViewModel_PropertyChanged;
            ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
            ViewModel.Background.ValueChanged -= this.Background_ValueChanged;
            ViewModel.Background.ValueChanged += this.Background_ValueChanged;
        }
    }
}
