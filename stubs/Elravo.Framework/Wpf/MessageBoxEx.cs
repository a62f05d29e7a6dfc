// Plain stand-in for the maker's WPF message box: answers as a user who accepts the default would, or as a test's handler says.
using System;
using System.Windows;
using ZalreZo.Manifests;

namespace Elravo.Wpf.Framework.Windows
{
    public static class MessageBoxEx
    {
        /// <summary>Answers the prompts (text, caption, buttons, image, default) when set; null = the default answer.</summary>
        public static Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult, MessageBoxResult> Handler { get; set; }

        public static MessageBoxResult Show(string aText, string aCaption, MessageBoxImage aImage)
        {
            return Show(aText, aCaption, MessageBoxButton.OK, aImage, MessageBoxResult.OK);
        }

        public static MessageBoxResult Show(string aText, string aCaption, MessageBoxButton aButton, MessageBoxImage aImage)
        {
            return Show(aText, aCaption, aButton, aImage, aButton == MessageBoxButton.YesNo || aButton == MessageBoxButton.YesNoCancel ? MessageBoxResult.Yes : MessageBoxResult.OK);
        }

        /// <summary>aCancel is the answer of a closed box (no handler here closes it).</summary>
        public static MessageBoxResult Show(string aText, string aCaption, MessageBoxButton aButton, MessageBoxImage aImage, MessageBoxResult aDefault, MessageBoxResult aCancel = MessageBoxResult.None)
        {
            Func<string, string, MessageBoxButton, MessageBoxImage, MessageBoxResult, MessageBoxResult> handler = Handler;
            MessageBoxResult result = handler != null ? handler(aText, aCaption, aButton, aImage, aDefault) : aDefault;
            ApplicationManifest.GetLogger().Info("Message box ({0}) '{1}': {2} -> {3}", aImage, aCaption, aText, result);
            return result;
        }
    }
}
