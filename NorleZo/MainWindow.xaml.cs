/*
 * Main window: it builds the Engine over the browser control, loads saved options, creates the
 * options panel in code and switches between map and options views. Buttons call Engine Start and
 * Stop and toggle camera following; closing the window disposes the engine and saves the options.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GPS;

namespace NorleZo
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private Engine engine;
        private NorleZoOptions norleZoOptions = new NorleZoOptions();

        public MainWindow()
        {
            // Registered before InitializeComponent so failures during construction are also
            // shown; it covers exceptions on any thread, including timer and reader threads.
            AppDomain.CurrentDomain.UnhandledException += OnCurrentDomainUnhandledException;
            InitializeComponent();
        }

        void OnCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.ExceptionObject.ToString());
        }

        /// <summary>
        /// This sets the view to be the map view.
        /// </summary>
        public void SetMapView()
        {
            propertiesControl.Visibility = Visibility.Hidden;
            googleEarthGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// This sets the view to be the options view.
        /// </summary>
        public void SetOptionsView()
        {
            propertiesControl.Visibility = Visibility.Visible;
            googleEarthGrid.Visibility = Visibility.Hidden;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The Engine and the panel share this options object, so edits in the panel are seen
            // by the next Start.
            engine = new Engine(googleEarthBrowser, norleZoOptions);
            engine.RootWindow = this;

            // Loaded after the Engine is built; the Engine only keeps the reference, so it still
            // sees the loaded values.
            norleZoOptions.Load();

            // Built in code and added hidden to the grid; SetOptionsView makes it visible.
            propertiesControl = new PropertiesControl(norleZoOptions);
            propertiesControl.InitializeComponent();
            propertiesControl.RootWindow = this;
            propertiesControl.Visibility = Visibility.Hidden;
            mainWindowGrid.Children.Add(propertiesControl);
        }

        private PropertiesControl propertiesControl;

        private void startButton_Click(object sender, RoutedEventArgs e)
        {
            engine.Start();
        }

        private void stopButton_Click(object sender, RoutedEventArgs e)
        {
            engine.Stop();
        }

        /// <summary>
        /// Starts true; each click flips it and sends the new value to the page.
        /// </summary>
        private bool cameraFollow = true;

        private void cameraFollowButton_Click(object sender, RoutedEventArgs e)
        {
            cameraFollow = !cameraFollow;
            engine.SetCameraFollow(cameraFollow);
        }

        private void optionsButton_Click(object sender, RoutedEventArgs e)
        {
            SetOptionsView();
        }

        /// <summary>
        /// Read by Engine.Start, so a mode chosen in the panel applies at the next Start.
        /// </summary>
        public MotionMode MotionMode
        {
            get
            {
                return norleZoOptions.MotionMode;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (engine != null)
            {
                // Disposed before saving so the timer and receiver are stopped first; the options
                // are saved even if no engine was created.
                engine.Dispose();
                engine = null;
            }
            norleZoOptions.Save();
        }
    }
}
