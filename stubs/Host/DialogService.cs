// Stand-in for the platform's message dialogs: prints them, and asks for the answer of a
// two-button dialog on the input it is given.
using System;
using System.IO;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;

namespace PelriFen.Host
{
    public class DialogService : IDialogService
    {
        private readonly TextReader _input;
        private readonly TextWriter _output;

        public DialogService(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
        }

        public Task ShowError(string message, string title, string buttonText, Action afterHideCallback)
        {
            return ShowMessage(message, title, buttonText, afterHideCallback);
        }

        public Task ShowError(Exception error, string title, string buttonText, Action afterHideCallback)
        {
            return ShowMessage(error.Message, title, buttonText, afterHideCallback);
        }

        /// <summary>
        /// Writes the message and completes at once, while the MvvmLight platform dialog services
        /// show a dialog whose task ends only once it is closed.
        /// </summary>
        public Task ShowMessage(string message, string title)
        {
            _output.WriteLine($"[Dialog] {title}: {message}");
            return Task.CompletedTask;
        }

        public Task ShowMessage(string message, string title, string buttonText, Action afterHideCallback)
        {
            ShowMessage(message, title);
            afterHideCallback?.Invoke();
            return Task.CompletedTask;
        }

        /// <summary>
        /// True when the answer typed is the confirm button's text (or its first letter).
        /// </summary>
        public Task<bool> ShowMessage(string message, string title, string buttonConfirmText, string buttonCancelText, Action<bool> afterHideCallback)
        {
            ShowMessage(message, title);
            _output.WriteLine($"[Dialog] {buttonConfirmText} or {buttonCancelText}?");
            var answer = _input.ReadLine()?.Trim() ?? string.Empty;
            _output.WriteLine($"[Dialog] < {answer}");
            var confirmed = answer.Length > 0 && buttonConfirmText.StartsWith(answer, StringComparison.OrdinalIgnoreCase);
            afterHideCallback?.Invoke(confirmed);
            return Task.FromResult(confirmed);
        }

        public Task ShowMessageBox(string message, string title)
        {
            return ShowMessage(message, title);
        }
    }
}
