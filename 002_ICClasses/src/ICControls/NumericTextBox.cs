using System;
using System.Windows.Forms;

namespace ICControls
{
    /// <summary>
    /// A TextBox that takes only a number: digits, a leading minus when AllowNegative, at most
    /// MaxDigits digits and MaxDecimals decimals, and the comparison operators when AllowOperators.
    /// </summary>
    public class NumericTextBox : TextBox
    {
        public bool AllowNegative = true;
        public bool AllowOperators = false;
        public int MaxDigits = 9;
        public int MaxDecimals = 0;

        /// <summary>
        /// True when the text is a number, or its start, under these rules.
        /// </summary>
        public bool IsValidInput(string strText)
        {
            int iPos = 0;
            if (AllowOperators)
                while (iPos < strText.Length && "<>=!".IndexOf(strText[iPos]) >= 0)
                    iPos++;
            if (AllowNegative && iPos < strText.Length && strText[iPos] == '-')
                iPos++;
            int iDigits = 0, iDecimals = 0;
            bool bPoint = false;
            for (; iPos < strText.Length; iPos++)
            {
                char ch = strText[iPos];
                if (ch == '.' && MaxDecimals > 0 && !bPoint)
                    bPoint = true;
                else if (!Char.IsDigit(ch))
                    return false;
                else if (bPoint)
                    iDecimals++;
                else
                    iDigits++;
            }
            return iDigits <= MaxDigits && iDecimals <= MaxDecimals;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (!Char.IsControl(e.KeyChar))
            {
                string strText = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.KeyChar.ToString());
                e.Handled = !IsValidInput(strText);
            }
            base.OnKeyPress(e);
        }
    }

    /// <summary>
    /// The DateTimePicker of an indexer. A search indexer shows it blank until a date is picked:
    /// its Text stays "" while the custom format is blank. Once its window is gone (a dialog that
    /// has closed), its Text is still the date it shows.
    /// </summary>
    public class icDateTimePicker : DateTimePicker
    {
        public override string Text
        {
            get { return CustomFormat == " " ? "" : IsHandleCreated ? base.Text : Value.ToString(CustomFormat); }
            set { base.Text = value; }
        }
    }
}
