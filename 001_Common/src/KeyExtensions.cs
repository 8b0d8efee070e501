/*
 * Classifies WPF Key values. IsText accepts letters, top-row and numpad digits, and a fixed set of
 * punctuation and operator keys. ToChar turns only digit and letter keys into characters, and
 * IsArrow tests the four arrow keys.
 */
using System;
using System.Windows.Input;

namespace Common
{
    public static class KeyExtensions
    {
        public static bool IsText(this Key key)
        {
            if (key >= Key.A && key <= Key.Z)
                return true;
            if (key >= Key.D0 && key <= Key.D9)
                return true;
            if (key >= Key.NumPad0 && key <= Key.NumPad9)
                return true;
            if (key == Key.Subtract || key == Key.Oem102)
                return true;
            if (key == Key.Decimal)
                return true;
            if (key == Key.Oem1 || key == Key.OemPeriod || key == Key.Oem7 || key == Key.OemComma || key == Key.OemMinus)
                return true;
            if (key == Key.OemPlus || key == Key.Oem4 || key == Key.Oem6 || key == Key.Oem2)
                return true;
            if (key == Key.Add || key == Key.Divide || key == Key.Multiply)
                return true;

            if (key == Key.DeadCharProcessed) //blank key
                return true;

            return false;
        }

        public static char ToChar(this Key key)
        {
            char c = '\0';
            // Digits and letters map by their offset within the enum's consecutive ranges, so D7
            // gives '0' + 7 = '7' and C gives 'a' + 2 = 'c'. Letters always come out lower case,
            // and every other key, numpad digits included, gives '\0'.
            if (key >= Key.D0 && key <= Key.D9)
                c = (char)('0' + (key - Key.D0));
            else if (key >= Key.A && key <= Key.Z)
                c = (char)('a' + (key - Key.A));
            return c;
        }

        public static bool IsArrow(this Key key)
        {
            return key == Key.Left || key == Key.Up || key == Key.Right || key == Key.Down;
        }
    }
}
