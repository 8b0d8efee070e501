using System;

namespace CalsaLia
{
    /// <summary>
    /// The error that ends the program, as the critical error dialog shows it.
    /// </summary>
    public class CriticalErrorDialogViewModel
    {
        public CriticalErrorDialogViewModel(Exception exception)
        {
            Message = exception?.Message;
            Details = exception?.ToString();
        }

        public string Message { get; }

        public string Details { get; }
    }
}
