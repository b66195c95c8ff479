using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Solnolia.Controls.Dialogs.DlgSelectDynVariable.SelectSTXVariable
{
    /// <summary>
    /// Popup content for picking a bit range "from-to" (or a single bit) of a variable.
    /// </summary>
    public class BitsRangeTracker : UserControl, INotifyPropertyChanged
    {
        private readonly NumericUpDown _from = new NumericUpDown { Left = 50, Top = 8, Width = 60 };
        private readonly NumericUpDown _to = new NumericUpDown { Left = 50, Top = 38, Width = 60 };
        private bool _loading;

        public BitsRangeTracker()
        {
            Controls.Add(new Label { Text = "From:", Left = 8, Top = 10, AutoSize = true });
            Controls.Add(new Label { Text = "To:", Left = 8, Top = 40, AutoSize = true });
            Controls.Add(_from);
            Controls.Add(_to);
            _from.ValueChanged += OnBitChanged;
            _to.ValueChanged += OnBitChanged;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// "n" for a single bit, otherwise "from-to".
        /// </summary>
        public string Value
        {
            get
            {
                return _from.Value == _to.Value
                    ? _from.Value.ToString(CultureInfo.InvariantCulture)
                    : _from.Value.ToString(CultureInfo.InvariantCulture) + "-" + _to.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Bits run from 0 to count - 1.
        /// </summary>
        public void SetMaxBitCount(int count)
        {
            _loading = true;
            _from.Maximum = _to.Maximum = Math.Max(0, count - 1);
            _loading = false;
        }

        /// <summary>
        /// Reads "n" or "from-to"; text that is not a range leaves the whole width selected.
        /// </summary>
        public void SetRange(string range)
        {
            _loading = true;
            _from.Value = 0;
            _to.Value = _to.Maximum;
            string[] parts = (range ?? string.Empty).Split('-');
            if (int.TryParse(parts[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out int from))
            {
                int to = from;
                if (parts.Length < 2 || int.TryParse(parts[1].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out to))
                {
                    _from.Value = Math.Min(from, _from.Maximum);
                    _to.Value = Math.Min(Math.Max(to, from), _to.Maximum);
                }
            }
            _loading = false;
        }

        private void OnBitChanged(object sender, EventArgs e)
        {
            if (_loading)
            {
                return;
            }
            // The range never runs backwards: moving one end past the other drags it along.
            if (_to.Value < _from.Value)
            {
                _loading = true;
                if (sender == _from) _to.Value = _from.Value; else _from.Value = _to.Value;
                _loading = false;
            }
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
        }
    }
}
