// Замена пакета MaterialDesignThemes: DialogHost - модальный диалог поверх своего содержимого
// (Show по Identifier, закрытие CloseDialogCommand).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Показывает DialogContent поверх Content, пока IsOpen. Show находит загруженный хост по
    /// Identifier; CloseDialogCommand, поднявшись из содержимого диалога, закрывает его, а её
    /// параметр становится результатом Show.
    /// </summary>
    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();

        public static readonly DependencyProperty IdentifierProperty =
            DependencyProperty.Register(nameof(Identifier), typeof(object), typeof(DialogHost));

        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register(nameof(DialogContent), typeof(object), typeof(DialogHost));

        /// <summary>
        /// IsOpen binds one way by default in this stub, unlike MaterialDesignThemes, where it
        /// binds two-way by default. Setting IsOpen to false here also leaves the Show task
        /// pending, because only Close, through CloseDialogCommand, completes it, while the library
        /// completes that task when IsOpen turns false.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DialogHost));

        private static readonly List<DialogHost> LoadedHosts = new List<DialogHost>();

        private TaskCompletionSource<object> closed;

        static DialogHost()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogHost), new FrameworkPropertyMetadata(typeof(DialogHost)));
            CommandManager.RegisterClassCommandBinding(typeof(DialogHost),
                new CommandBinding(CloseDialogCommand, (sender, e) => ((DialogHost)sender).Close(e.Parameter)));
        }

        public DialogHost()
        {
            Loaded += (sender, e) =>
            {
                if (!LoadedHosts.Contains(this))
                {
                    LoadedHosts.Add(this);
                }
            };
            Unloaded += (sender, e) => LoadedHosts.Remove(this);
        }

        public object Identifier
        {
            get { return GetValue(IdentifierProperty); }
            set { SetValue(IdentifierProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public static Task<object> Show(object content, object dialogIdentifier)
        {
            var host = LoadedHosts.FirstOrDefault(h => Equals(h.Identifier, dialogIdentifier))
                ?? throw new InvalidOperationException($"No loaded DialogHost has Identifier \"{dialogIdentifier}\".");
            if (host.IsOpen)
            {
                throw new InvalidOperationException("DialogHost is already open.");
            }
            host.closed = new TaskCompletionSource<object>();
            host.DialogContent = content;
            host.IsOpen = true;
            return host.closed.Task;
        }

        private void Close(object result)
        {
            IsOpen = false;
            // Содержимое снимается, чтобы тот же элемент можно было показать снова.
            DialogContent = null;
            closed?.TrySetResult(result);
        }
    }
}
