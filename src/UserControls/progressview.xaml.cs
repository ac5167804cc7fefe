/*
 * A WPF user control that displays the progress of an operation and reports user choices to its
 * parent. Write-only properties push values straight into a progress bar and three labels, and
 * nothing is stored in the class itself. Three button click handlers turn clicks into two bubbling
 * routed events, which any containing element can handle.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace VisualImageFinder.UserControls {
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : UserControl {
        /// <summary>
        /// Bubble routing sends the event from this control up through its ancestors, so a parent
        /// can handle CancelAction without holding a reference to the control.
        /// </summary>
        public static readonly RoutedEvent CancelActionEvent =
            EventManager.RegisterRoutedEvent("CancelAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressView));
        public static readonly RoutedEvent RegisterActionEvent =
            EventManager.RegisterRoutedEvent("RegisterAction", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProgressView));

        /// <summary>
        /// CLR event wrapper that attaches handlers to the routed event on this element, so
        /// handlers added here receive CancelAction from either close button.
        /// </summary>
        public event RoutedEventHandler CancelActionEventHandler {
            add { this.AddHandler(CancelActionEvent, value); }
            remove { this.RemoveHandler(CancelActionEvent, value); }
        }

        public event RoutedEventHandler RegisterActionEventHandler {
            add { this.AddHandler(RegisterActionEvent, value); }
            remove { this.RemoveHandler(RegisterActionEvent, value); }
        }

        /// <summary>
        /// WPF's ProgressBar coerces Value into the Minimum..Maximum range, so with a maximum of
        /// 100, setting 150 shows a full bar.
        /// </summary>
        public int ProgressValue {
            set {
                this.progressBar1.Value = value;
            }
        }

        public int minimum {
            set {
                this.progressBar1.Minimum = value;
            }
        }

        public int maximum {
            set {
                this.progressBar1.Maximum = value;
            }
        }

        /// <summary>
        /// Message, Message1 and TotalFiles each replace a label's content directly.
        /// </summary>
        public String Message {
            set {
                this.labelMessage.Content = value;
            }
        }

        public String Message1 {
            set {
                this.labelMessage1.Content = value;
            }
        }

        public String TotalFiles {
            set {
                this.lblTotalFiles.Content = value;
            }
        }
        
        public ProgressView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// This handler and btnProgressClose_Click raise the same CancelActionEvent, so a listener
        /// cannot tell which button was pressed.
        /// </summary>
        private void btnTagEditorClosed_Click(object sender, RoutedEventArgs e) {
            RoutedEventArgs evntArgs = new RoutedEventArgs(CancelActionEvent);
            RaiseEvent(evntArgs);
        }

        private void btnProgressClose_Click(object sender, RoutedEventArgs e) {
            RoutedEventArgs evntArgs = new RoutedEventArgs(CancelActionEvent);
            RaiseEvent(evntArgs);
        }

        /// <summary>
        /// Raises RegisterActionEvent with this control as its source and does no other work,
        /// leaving the response to whichever ancestor handles it.
        /// </summary>
        private void btnAddBulkTags_Click(object sender, RoutedEventArgs e) {
            RoutedEventArgs evntArgs = new RoutedEventArgs(RegisterActionEvent);
            RaiseEvent(evntArgs);
        }
    }
}
