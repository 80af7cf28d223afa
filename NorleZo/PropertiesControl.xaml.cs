/*
 * Options panel over the shared NorleZoOptions: a combo box lists every MotionMode by name, and
 * buttons grow or shrink the model scale by a factor of 1.2. Changes go straight into the options
 * object and reach the engine at its next Start. The controls are reloaded from the options
 * whenever the panel's visibility changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace NorleZo
{
    /// <summary>
    /// Interaction logic for PropertiesControl.xaml
    /// </summary>
    public partial class PropertiesControl : UserControl
    {
        private NorleZoOptions norleZoOptions;

        public PropertiesControl(NorleZoOptions norleZoOptions)
        {
            this.norleZoOptions = norleZoOptions;
            this.DataContext = this.norleZoOptions;
            InitializeComponent();

            // Items follow Enum.GetValues order, so an item's index equals the enum value only
            // while MotionMode values run 0, 1, 2 without gaps; the casts below rely on that.
            foreach (MotionMode motionMode in Enum.GetValues(typeof(MotionMode)))
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = motionMode.ToString();
                motionModeComboBox.Items.Add(item);
            }

            motionModeComboBox.SelectedIndex = (int)(this.norleZoOptions.MotionMode);
            modelScaleTextBox.Text = this.norleZoOptions.ModelScale.ToString();
        }

        private void mapButton_Click(object sender, RoutedEventArgs e)
        {
            RootWindow.SetMapView();
        }

        public MainWindow RootWindow
        {
            get;
            set;
        }

        private void OnModelScaleIncrease_Click(object sender, RoutedEventArgs e)
        {
            ChangeModelScale(1.2);
        }

        private void OnModelScaleDecrease_Click(object sender, RoutedEventArgs e)
        {
            ChangeModelScale(1/1.2);
        }

        private void ChangeModelScale(Double scaleMultiplier)
        {
            // The base value is read from the text box, not from the options, and parsed in the
            // current culture; unreadable text restarts at 1.0. Example: 1.2 becomes 1.44 on
            // increase, and 1.44 becomes 1.2 on decrease.
            String text = this.modelScaleTextBox.Text;
            Double modelScale;
            if (!Double.TryParse(text, out modelScale))
            {
                modelScale = 1.0;
            }
            modelScale *= scaleMultiplier;

            norleZoOptions.ModelScale = modelScale;
        }

        private void OnMotionMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            norleZoOptions.MotionMode = (MotionMode)motionModeComboBox.SelectedIndex;
        }

        /// <summary>
        /// Runs when SetOptionsView shows the panel, so values loaded from file or changed
        /// elsewhere appear in the controls.
        /// </summary>
        private void OnWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            modelScaleTextBox.Text = norleZoOptions.ModelScale.ToString();
            motionModeComboBox.SelectedIndex = (int)norleZoOptions.MotionMode;
        }
    }
}
