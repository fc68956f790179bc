/*
 * Pairs a back element, placed alone in this control's contentGrid, with a front element that goes
 * to an Alpha instance the constructor creates for this control. Resizes of the control are passed
 * straight to the Alpha's size handler. Show and Hide switch the control and the Alpha together.
 * Current holds the control constructed last.
 */
using System.AddIn.Pipeline;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DrareTra.Helpers;

namespace IxmeFen.Views.Airhack
{
    /// <summary>
    /// AirControl.xaml 的交互逻辑
    /// </summary>
    public partial class AirControl : UserControl
    {
        private Alpha alpha = null;
        private UIElement back = null;
        private UIElement front = null;
        public static AirControl Current { get; private set; }
        public System.Windows.UIElement Back
        {
            get
            {
                return this.back;
            }
            set
            {
                this.back = value;
                // Clearing first keeps at most one back element in the grid.
                this.contentGrid.Children.Clear();
                this.contentGrid.Children.Add(this.back);
            }
        }
        public System.Windows.UIElement Front
        {
            set
            {
                front = value;
                // The front element goes into the Alpha's Content, not into this control's own
                // visual tree.
                this.alpha.Content = this.front;
            }
            get
            {
                return front;
            }
        }
        public Alpha AlphaWindow
        {
            get
            {
                return this.alpha;
            }
        }

        public AirControl()
        {
            InitializeComponent();
            alpha = new Alpha(this);
            this.SizeChanged += AirControl_SizeChanged;
            // Each new instance overwrites Current.
            Current = this;
        }

        private void AirControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.alpha.Wndhost_SizeChanged(null, null);
        }


        public void Show()
        {
            this.Visibility = Visibility.Visible;
            alpha.Show();
        }

        public void Hide()
        {
            this.Visibility = Visibility.Hidden;
            alpha.Hide();
        }
    }
}
