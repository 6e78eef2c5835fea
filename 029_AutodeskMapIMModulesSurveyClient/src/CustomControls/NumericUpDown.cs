using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Autodesk.Map.IM.Modules.Survey.Client.Converters;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.ValidationRules;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls
{
    /// <summary>
    /// A Numeric Up/Down control with validation for range and decimal points.
    /// </summary>
    public class NumericUpDown : Control, INotifyPropertyChanged
    {
        #region Private Fields
        /// <summary>
        /// The TextBox holding the value of the control.
        /// </summary>
        private TextBox display;
        /// <summary>
        /// The input format.
        /// </summary>
        private string format = "N3";

        #endregion

        #region Public Fields

        /// <summary>
        /// Provides the default minimum of the value.
        /// </summary>
        private static readonly decimal DefaultMinValue = 0;

        /// <summary>
        /// Provides the default value.
        /// </summary>
        private static readonly decimal DefaultValue = 0;

        /// <summary>
        /// Provides the default maximum of the value.
        /// </summary>
        private static readonly decimal DefaultMaxValue = 100;

        /// <summary>
        /// Provides the default change of the value.
        /// </summary>
        private static readonly decimal DefaultChange = 1;

        /// <summary>
        /// Also the divisor in smallestForDecimalPlaces, so changing it changes the smallest step
        /// that CoerceChange falls back to.
        /// </summary>
        private const int DefaultDecimals = 10;

        #endregion

        #region Private Fields
        /// <summary>
        /// Helper for parsing the number of decimal places out of a
        /// number format string like "N2".
        /// </summary>
        private static Regex decimalFromFormat = new Regex(@"N(\d+)");

        /// <summary>
        /// Routed Command that increases the value
        /// </summary>
        private static RoutedCommand _increaseCommand;

        /// <summary>
        /// Routed Command that decreases the value
        /// </summary>
        private static RoutedCommand _decreaseCommand;

        /// <summary>
        /// Determines whether the Control is initialized or not.
        /// </summary>
        private bool ready = false;

        #endregion

        #region Dependency Properties

        /// <summary>
        /// The mathematical value of the textbox.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(
                NumericUpDown.DefaultValue,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(NumericUpDown.OnValueChanged),
                new CoerceValueCallback(NumericUpDown.CoerceValue)
            ));

        /// <summary>
        /// The minimum value of the input.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(
                NumericUpDown.DefaultMinValue,
                new PropertyChangedCallback(NumericUpDown.OnMinimumChanged),
                new CoerceValueCallback(NumericUpDown.CoerceMinimum)
            ));

        /// <summary>
        /// The maximum value of the input.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(
                NumericUpDown.DefaultMaxValue,
                new PropertyChangedCallback(NumericUpDown.OnMaximumChanged),
                new CoerceValueCallback(NumericUpDown.CoerceMaximum)
            ));

        /// <summary>
        /// The number of displayed decimal places.
        /// </summary>
        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(
                NumericUpDown.DefaultDecimals,
                new PropertyChangedCallback(NumericUpDown.OnDecimalPlacesChanged)),
            new ValidateValueCallback(NumericUpDown.ValidateDecimalPlaces)
            );

        /// <summary>
        /// The change of the value for each increament.
        /// </summary>
        public static readonly DependencyProperty ChangeProperty =
            DependencyProperty.Register("Change", typeof(decimal), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(
                NumericUpDown.DefaultChange,
                new PropertyChangedCallback(NumericUpDown.OnChangeChanged),
                new CoerceValueCallback(NumericUpDown.CoerceChange)),
            new ValidateValueCallback(NumericUpDown.ValidateChange)
            );

        /// <summary>
        /// The display format of the value (e.g. F2)
        /// </summary>
        public static readonly DependencyProperty DisplayFormatProperty =
            DependencyProperty.Register("DisplayFormat", typeof(string), typeof(NumericUpDown),
            new UIPropertyMetadata(
                "N2",
                new PropertyChangedCallback(NumericUpDown.OnFormatChanged)
            ));

        #endregion

        #region Value changed event
        /// <summary>
        /// Registers the ValueChanged-Event.
        /// </summary>
        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<decimal>), typeof(NumericUpDown));
        #endregion

        #region Constructors
        /// <summary>
        /// Static constructor.
        /// </summary>
        static NumericUpDown()
        {
            // Creates the Increase and Decrease commands and binds them to the Up and Down keys
            // for every instance.
            NumericUpDown.InitializeCommands();

            // handledEventsToo is true, so presses already handled inside the template, such as by
            // the TextBox, still reach the focus handler.
            EventManager.RegisterClassHandler(
                typeof(NumericUpDown),
                Mouse.MouseDownEvent,
                new MouseButtonEventHandler(OnMouseLeftButtonDown),
                true);

            DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericUpDown), new FrameworkPropertyMetadata(typeof(NumericUpDown)));
        }

        /// <summary>
        /// Moves the keyboard focus into the control when it is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Called for every mouse button press, not only the left one.
            Control control = (Control)sender;
            if (!control.IsKeyboardFocusWithin)
            {
                // Marks the event handled only when focus was taken, and never clears a flag set
                // earlier.
                e.Handled = control.Focus() || e.Handled;
            }
        }


        #endregion

        #region Public Methods
        /// <summary>
        /// Overrides the OnApplyTemplate-Method of the base class
        /// and is used to assign the Data-Properties to appropriate
        /// controls in the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The template must contain a TextBox named PART_Display, or UnexpectedException is
            // thrown.
            base.OnApplyTemplate();
            this.display = this.GetTemplateChild("PART_Display") as TextBox;
            if (this.display == null)
            {
                throw new UnexpectedException("Template child 'PART_Display' not exist within template");
            }
            this.BindDisplay();
            // Set last, so CoerceValue starts its side effects only once the display is bound.
            this.ready = true;

        }

        /// <summary>
        /// Called again on every format change, because the converter parameter is fixed when the
        /// binding is built. Before the template is applied it does nothing, and OnApplyTemplate
        /// binds later with the current format.
        /// </summary>
        private void BindDisplay()
        {
            if (this.display == null)
            {
                return;
            }
            Binding binding = new Binding("Value");
            binding.Source = this;
            // Both rules check the typed text before it is converted back to Value. A failed check
            // leaves Value unchanged and, because NotifyOnValidationError is set, raises
            // Validation.Error.
            binding.ValidationRules.Add(new DecimalValidationRule());
            binding.ValidationRules.Add(new RequiredStringValidationRule(
                Properties.Resources.ErrorValueIsRequired,
                true,
                true));
            binding.Converter = new NumberFormatter();
            // Until DisplayFormat is set this is the "N3" field default, because the "N2" default
            // of DisplayFormat never passes through OnFormatChanged.
            binding.ConverterParameter = this.format;
            binding.Mode = BindingMode.TwoWay;
            binding.NotifyOnValidationError = true;
            display.SetBinding(TextBox.TextProperty, binding);
        }

        #endregion

        #region Value Property

        /// <summary>
        /// Arithmetic value.
        /// </summary>
        public decimal Value
        {
            get
            {
                return (decimal)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Change the value if ValueProperty has changed.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Turns the dependency property callback into the bubbling ValueChanged routed event,
            // carrying the old and new values.
            var numUpDown = (NumericUpDown)obj;
            var oldValue = (decimal)args.OldValue;
            var newValue = (decimal)args.NewValue;
            var eventArgs = new RoutedPropertyChangedEventArgs<decimal>(oldValue, newValue, ValueChangedEvent);
            numUpDown.OnValueChanged(eventArgs);
        }

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        protected virtual void OnValueChanged(RoutedPropertyChangedEventArgs<decimal> args)
        {
            RaiseEvent(args);
        }

        /// <summary>
        /// Sets a new valid value for the textbox. Decimals will be rounded,
        /// value is beeing set to constraints if too high or too low.
        /// </summary>
        private static object CoerceValue(DependencyObject element, object value)
        {
            // Clamps first, then rounds. With Minimum 0, Maximum 100 and two places, 123.456
            // becomes 100 and 12.3456 becomes 12.35. Decimal.Round rounds midpoints to even, so
            // 12.345 becomes 12.34.
            decimal newValue = (decimal)value;
            var numUpDown = (NumericUpDown)element;

            // Check if value is within bounds
            newValue = Math.Max(numUpDown.Minimum, Math.Min(numUpDown.Maximum, newValue));
            // Round Value to decimal places
            newValue = Decimal.Round(newValue, numUpDown.DecimalPlaces);

            // If the current value already equals the coerced one, the stored value does not
            // change and no change callback runs. PropertyChanged is raised so listeners still
            // hear of the corrected input; for example, Value is 100, Maximum is 100 and 150 is
            // entered.
            if (numUpDown.ready && newValue.CompareTo((decimal)value) != 0)
            {
                if (numUpDown.Value.CompareTo(newValue) == 0 && numUpDown.PropertyChanged != null)
                {
                    numUpDown.PropertyChanged(numUpDown, new PropertyChangedEventArgs("Value"));
                }
            }
            if (numUpDown.ready && newValue.CompareTo((decimal)value) != 0)
            {
                numUpDown.Value = newValue;
            }
            return newValue;
        }
        #endregion

        #region Minimum Property

        /// <summary>
        /// Minimum value that the user is allowed to select.
        /// </summary>
        public decimal Minimum
        {
            get
            {
                return (decimal)GetValue(MinimumProperty);
            }
            set
            {
                SetValue(MinimumProperty, value);
            }
        }

        /// <summary>
        /// Maximum must be coerced before Value, because CoerceValue reads Maximum and
        /// CoerceMaximum may have just lifted it to the new minimum.
        /// </summary>
        private static void OnMinimumChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            // Update maximum and value dependency properties as the maximum
            // can be lower than the previous set value.
            element.CoerceValue(NumericUpDown.MaximumProperty);
            element.CoerceValue(NumericUpDown.ValueProperty);
        }

        /// <summary>
        /// Keeps only DecimalPlaces places, so 0.125 with two places becomes 0.12.
        /// </summary>
        private static object CoerceMinimum(DependencyObject element, object value)
        {
            decimal minimum = (decimal)value;
            var numUpDown = (NumericUpDown)element;

            // Round Value to decimal places
            return Decimal.Round(minimum, numUpDown.DecimalPlaces);
        }
        #endregion

        #region Maximum Property

        /// <summary>
        /// Maximum value that the user is allowed to select.
        /// </summary>
        public decimal Maximum
        {
            get
            {
                return (decimal)GetValue(MaximumProperty);
            }
            set
            {
                SetValue(MaximumProperty, value);
            }
        }

        private static void OnMaximumChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            // Raise coerce event for value to trigger the check for range
            element.CoerceValue(NumericUpDown.ValueProperty);
        }

        /// <summary>
        /// Maximum is never below Minimum. With Minimum 10, setting Maximum to 5 gives 10.
        /// </summary>
        private static object CoerceMaximum(DependencyObject element, object value)
        {
            var numUpDown = (NumericUpDown)element;
            decimal maximum = (decimal)value;

            // Set it to min if it is lower than the minimum
            return Decimal.Round(Math.Max(maximum, numUpDown.Minimum), numUpDown.DecimalPlaces);
        }
        #endregion

        #region DecimalPlaces Property

        /// <summary>
        /// Number of visible decimal places in the textbox.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                return (int)GetValue(DecimalPlacesProperty);
            }
            set
            {
                SetValue(DecimalPlacesProperty, value);
            }
        }

        /// <summary>
        /// The order matters. Minimum comes before Maximum because CoerceMaximum reads Minimum, and
        /// Value comes last because CoerceValue reads both bounds and the place count.
        /// </summary>
        private static void OnDecimalPlacesChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            var numUpDown = (NumericUpDown)element;
            numUpDown.CoerceValue(NumericUpDown.ChangeProperty);
            numUpDown.CoerceValue(NumericUpDown.MinimumProperty);
            numUpDown.CoerceValue(NumericUpDown.MaximumProperty);
            numUpDown.CoerceValue(NumericUpDown.ValueProperty);
        }

        /// <summary>
        /// Only negative counts are rejected here. The count is passed to Decimal.Round, which
        /// accepts 0 to 28 places.
        /// </summary>
        private static bool ValidateDecimalPlaces(object value)
        {
            int decimalPlaces = (int)value;

            return (decimalPlaces >= 0);
        }
        #endregion

        #region Change Property

        /// <summary>
        /// Change of value on increment/decrement.
        /// </summary>
        public decimal Change
        {
            get
            {
                return (decimal)GetValue(ChangeProperty);
            }
            set
            {
                SetValue(ChangeProperty, value);
            }
        }

        /// <summary>
        /// Runs before coercion, so a zero or negative step is refused outright.
        /// </summary>
        private static bool ValidateChange(object value)
        {
            decimal change = (decimal)value;

            // Greater than zero
            return (change > 0);
        }

        private static void OnChangeChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
        }

        /// <summary>
        /// If rounding lowers the step, the step becomes one unit of the last shown place, so it
        /// can never round to zero. With two places, 0.004 rounds to 0.00 and becomes 0.01, while
        /// 0.016 rounds up to 0.02 and is kept.
        /// </summary>
        private static object CoerceChange(DependencyObject element, object value)
        {
           decimal change = (decimal)value;
            var numUpDown = (NumericUpDown)element;

            decimal roundedChange = Decimal.Round(change, numUpDown.DecimalPlaces);

            if (roundedChange < change)
            {
                roundedChange = NumericUpDown.smallestForDecimalPlaces(numUpDown.DecimalPlaces);
            }

            return roundedChange;
        }
        /// <summary>
        /// Returns one unit of the last decimal place, for example 0.001 for three places and 1 for
        /// zero places.
        /// </summary>
        private static decimal smallestForDecimalPlaces(int decimalPlaces)
        {
            if (decimalPlaces < 0)
                throw new ArgumentException("decimalPlaces");

            decimal ret = 1M;
            for (int i = 0; i < decimalPlaces; i++)
            {
                ret /= NumericUpDown.DefaultDecimals;
            }

            return ret;
        }
        #endregion

        #region DisplayFormat
        /// <summary>
        /// .Net format of value in the textbox. Example: "C2"
        /// </summary>
        [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize, Readability = System.Windows.Readability.Unreadable, Modifiability = System.Windows.Modifiability.Unmodifiable)]
        public string DisplayFormat
        {
            get
            {
                return (string)GetValue(DisplayFormatProperty);
            }
            set
            {
                SetValue(DisplayFormatProperty, value);
            }
        }

        /// <summary>
        /// Only formats containing "N" followed by digits update DecimalPlaces and Change. Others,
        /// such as "F2" or "C2", leave both unchanged and only rebind. For example, "N2" gives two
        /// places and a step of 0.01.
        /// </summary>
        private static void OnFormatChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var numUpDown = (NumericUpDown)obj;
            numUpDown.format = (string)args.NewValue;

            Match m = decimalFromFormat.Match(numUpDown.format);

            if (m.Success)
            {
                var decimals = int.Parse(m.Groups[1].Value);
                // DecimalPlaces is set before Change so that CoerceChange rounds the new step with
                // the new place count.
                numUpDown.DecimalPlaces = decimals;
                // Math.Pow works in double. Convert.ToDecimal rounds to 15 significant digits, so
                // 10 to the power of minus 2 comes out as exactly 0.01.
                numUpDown.Change = Convert.ToDecimal(Math.Pow(10, -decimals));
            }
            // Rebinds so the converter picks up the new format string.
            numUpDown.BindDisplay();
        }
        #endregion

        #region Events
        /// <summary>
        /// Event handler if value has changed.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<decimal> ValueChanged {
            add
            {
                this.AddHandler(NumericUpDown.ValueChangedEvent, value);
            }
            remove
            {
                this.RemoveHandler(NumericUpDown.ValueChangedEvent, value);
            }
            }
        #endregion

        #region Commands

        /// <summary>
        /// Gets the value change command.
        /// </summary>
        /// <value>The value change command.</value>
        public static RoutedCommand IncreaseCommand
        {
            get
            {
                return _increaseCommand;
            }
        }

        /// <summary>
        /// Gets the decrease value command.
        /// </summary>
        /// <value>The decrease value command.</value>
        public static RoutedCommand DecreaseCommand
        {
            get
            {
                return _decreaseCommand;
            }
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        private static void InitializeCommands()
        {
            // Registered per class, so every instance handles the Up and Down keys while keyboard
            // input is routed through it.
            _increaseCommand = new RoutedCommand("IncreaseCommand", typeof(NumericUpDown));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(_increaseCommand, new ExecutedRoutedEventHandler(OnIncreaseCommand)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(_increaseCommand, new KeyGesture(Key.Up)));

            _decreaseCommand = new RoutedCommand("DecreaseCommand", typeof(NumericUpDown));
            CommandManager.RegisterClassCommandBinding(typeof(NumericUpDown), new CommandBinding(_decreaseCommand, new ExecutedRoutedEventHandler(OnDecreaseCommand)));
            CommandManager.RegisterClassInputBinding(typeof(NumericUpDown), new InputBinding(_decreaseCommand, new KeyGesture(Key.Down)));
        }

        /// <summary>
        /// Called when Value increase command is executed.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private static void OnIncreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown NumericUpDown = sender as NumericUpDown;
            if (NumericUpDown != null)
                NumericUpDown.OnIncrease();
        }

        /// <summary>
        /// Called when Value decrease command is executed.
        /// </summary>
        /// <param name="sender">The source.</param>
        /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
        private static void OnDecreaseCommand(object sender, ExecutedRoutedEventArgs e)
        {
            NumericUpDown NumericUpDown = sender as NumericUpDown;
            if (NumericUpDown != null)
                NumericUpDown.OnDecrease();
        }

        /// <summary>
        /// Increases the value.
        /// </summary>
        protected virtual void OnIncrease()
        {
            // The sum passes through CoerceValue, so stepping past Maximum stops at Maximum and
            // the result is rounded to DecimalPlaces.
            this.Value += this.Change;
        }

        /// <summary>
        /// Decreases the value.
        /// </summary>
        protected virtual void OnDecrease()
        {
            // Likewise stops at Minimum and is rounded to DecimalPlaces.
            this.Value -= this.Change;
        }
        #endregion

        #region Implementation of INotifyPropertyChanged
        /// <summary>
        /// Event handler if a property has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
