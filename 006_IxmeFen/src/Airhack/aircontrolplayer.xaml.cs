/*
 * A user control that pairs a WPF back layer in contentGrid with a separate AlphaPlayer holding
 * the front content, and keeps both shown, hidden and resized together.
 */
using System.Windows;
using System.Windows.Controls;
using Airhack;

namespace Airhack
{
    /// <summary>
    /// AirControlPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class AirControlPlayer : UserControl
    {
        /// <summary>
        /// Every constructor call sets this, so it refers to the most recently created instance.
        /// </summary>
        public static AirControlPlayer Current { get; private set; }
        AlphaPlayer alpha;
        System.Windows.UIElement back;        
        public System.Windows.UIElement Back
        {
            get
            {
                return back;
            }
            set
            {
                back = value;
                // Clearing first keeps Back as the grid's only child.
                this.contentGrid.Children.Clear();
                this.contentGrid.Children.Add(back);
            }
        }

        System.Windows.UIElement front;        
        public System.Windows.UIElement Front
        {
            get { return front; }
            set
            {
                front = value;
                // Front content is handed to the AlphaPlayer instead of being placed in this
                // control's own tree.
                alpha.Content = front;
            }
        }

        public Airhack.AlphaPlayer AlphaWindow
        {
            get { return alpha; }
        }

        public AirControlPlayer()
        {
            InitializeComponent();

            // It is created after InitializeComponent, and Front, Show, Hide and size changes all
            // go through it.
            this.alpha = new AlphaPlayer(this);
            this.SizeChanged += AirControl_SizeChanged;            
            AirControlPlayer.Current = this;
        }


        public void Show()
        {
            this.Visibility = System.Windows.Visibility.Visible;
            alpha.Show();
        }
        public void Hide()
        {
            this.Visibility = System.Windows.Visibility.Hidden;
            alpha.Hide();
        }
        void AirControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes are forwarded with a null sender and null arguments.
            alpha.Wndhost_SizeChanged(null, null);
        }
    }
}
