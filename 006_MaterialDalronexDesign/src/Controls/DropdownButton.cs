/*
 * Provides a templated control that pairs a toggle button with a popup and keeps the IsOpened
 * property in step with the popup's open state in both directions. After a template is applied,
 * checking or unchecking the PART_ToggleButton part opens or closes the PART_Popup part. The
 * popup's Opened and Closed events copy its state back into IsOpened, and setting IsOpened from
 * code pushes the value to the popup through OnIsOpenedChanged. Two public flags mark which side
 * is writing, so a change is not echoed back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MaterialDalronexDesign.Controls
{
    public class DropdownButton : Control
    {
        public static readonly DependencyProperty SelectedContentProperty = DependencyProperty.Register("SelectedContent", typeof(UIElement), typeof(DropdownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty DropdownContentProperty = DependencyProperty.Register("DropdownContent", typeof(UIElement), typeof(DropdownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(DropdownButton), new PropertyMetadata(false, OnIsOpenedChanged));

        public static readonly DependencyProperty PopupStyleProperty = DependencyProperty.Register("PopupStyle", typeof(Style), typeof(DropdownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsSelectedContentUnderlinedProperty = DependencyProperty.Register("IsSelectedContentUnderlined", typeof(bool), typeof(DropdownButton), new PropertyMetadata(true));

        public static readonly DependencyProperty ToggleButtonStyleProperty = DependencyProperty.Register("ToggleButtonStyle", typeof(Style), typeof(DropdownButton), new PropertyMetadata(null));

        public static readonly DependencyProperty IsDropDownButtonEnabledProperty = DependencyProperty.Register(nameof(IsDropDownButtonEnabled), typeof(bool), typeof(DropdownButton), new PropertyMetadata(true));

        /// <summary>
        /// True while a popup Opened or Closed handler is writing IsOpened, so OnIsOpenedChanged
        /// skips writing the value back to the popup.
        /// </summary>
        public bool IsHandlingPopupOpenedEvent;

        /// <summary>
        /// True while OnIsOpenedChanged is setting the popup's IsOpen, so the Opened and Closed
        /// handlers return without touching IsOpened.
        /// </summary>
        public bool IsHandlingIsOpendChangedEven;

        /// <summary>
        /// Looked up in the applied template on every access, so it is null before a template is
        /// applied or when the template has no part of that name.
        /// </summary>
        private Popup popup => (Popup)GetTemplateChild("PART_Popup");

        private ToggleButton ToggleButton => (ToggleButton)GetTemplateChild("PART_ToggleButton");

        static DropdownButton()
        {
            // Makes WPF look up the default style keyed by this type instead of the one for
            // Control.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DropdownButton), new FrameworkPropertyMetadata(typeof(DropdownButton)));
        }

        public UIElement SelectedContent
        {
            get
            {
                return (UIElement)GetValue(SelectedContentProperty);
            }
            set
            {
                SetValue(SelectedContentProperty, value);
            }
        }

        public UIElement DropdownContent
        {
            get
            {
                return (UIElement)GetValue(DropdownContentProperty);
            }
            set
            {
                SetValue(DropdownContentProperty, value);
            }
        }

        public bool IsOpened
        {
            get
            {
                return (bool)GetValue(IsOpenedProperty);
            }
            set
            {
                SetValue(IsOpenedProperty, value);
            }
        }

        public Style PopupStyle
        {
            get
            {
                return (Style)GetValue(PopupStyleProperty);
            }
            set
            {
                SetValue(PopupStyleProperty, value);
            }
        }

        public bool IsSelectedContentUnderlined
        {
            get
            {
                return (bool)GetValue(IsSelectedContentUnderlinedProperty);
            }
            set
            {
                SetValue(IsSelectedContentUnderlinedProperty, value);
            }
        }

        public Style ToggleButtonStyle
        {
            get
            {
                return (Style)GetValue(ToggleButtonStyleProperty);
            }
            set
            {
                SetValue(ToggleButtonStyleProperty, value);
            }
        }

        public bool IsDropDownButtonEnabled {
            get
            {
                return (bool)GetValue(IsDropDownButtonEnabledProperty);
            }
            set
            {
                SetValue(IsDropDownButtonEnabledProperty, value);
            }
        }

        public static void OnIsOpenedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropdownButton dropdownButton = (DropdownButton)d;
            // With no popup yet, the new value is only stored. For example, the user checks the
            // toggle and the popup opens. Its Opened handler then sets IsOpened to true with
            // IsHandlingPopupOpenedEvent raised, so this branch is skipped and popup.IsOpen is not
            // set a second time.
            if (dropdownButton != null && dropdownButton.popup != null && !dropdownButton.IsHandlingPopupOpenedEvent)
            {
                // Raised around the write so that popup Opened or Closed handlers running during
                // it leave IsOpened alone.
                dropdownButton.IsHandlingIsOpendChangedEven = true;
                dropdownButton.popup.IsOpen = (bool)e.NewValue;
                dropdownButton.IsHandlingIsOpendChangedEven = false;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The handlers below close over the popup found at this point rather than looking it
            // up again.
            Popup popup = this.popup;
            ToggleButton.Checked += delegate (object s, RoutedEventArgs e) {
                if(popup != null)
                {
                    // Only opens a closed popup, so a repeated Checked event changes nothing.
                    if (!popup.IsOpen)
                        popup.IsOpen = true;
                }
            };

            ToggleButton.Unchecked += delegate (object s, RoutedEventArgs e) {
                if (popup != null && popup.IsOpen)
                {
                    popup.IsOpen = false;
                }
            };
            if (popup != null) popup.Opened += delegate (object s, EventArgs e) {
                // Skipped when OnIsOpenedChanged started the change, because IsOpened already
                // holds the new value.
                if (IsHandlingIsOpendChangedEven)
                    return;
                IsHandlingPopupOpenedEvent = true;
                IsOpened = true;
                IsHandlingPopupOpenedEvent = false;
            };
            if (popup != null) popup.Closed += delegate (object s, EventArgs e) {
                if (IsHandlingIsOpendChangedEven)
                    return;
                IsHandlingPopupOpenedEvent = true;
                IsOpened = false;
                IsHandlingPopupOpenedEvent = false;
            };
        }
    }
}
