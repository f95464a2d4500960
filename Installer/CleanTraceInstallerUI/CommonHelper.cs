/*
 * Helpers the installer's views call to move between screens, shut the application down and show
 * dialogs that also write to the log. ShowStep turns a step name into a view class name through
 * GetWindowScreenName. It shows an open window whose Name equals the step name, and otherwise
 * builds the view by reflection and shows it. The dialog helpers set the owner, block in
 * ShowDialog and then read the result field that the dialog's button handlers wrote. ShowStep and
 * CloseApplication log their failures through Utility.SaveLogData and do not rethrow them.
 */
using CleanTraceInstallerUI.Resources;
using CleanTraceInstallerUI.Views;
using Torrador.Healthcare.Spark.Business;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace CleanTraceInstallerUI
{
    public class CommonHelper
    {
        /// <summary>
        /// To Open the Current screens using StepName with pop up mode
        /// </summary>
        /// <param name="StepName"></param>
        public static void ShowStep(string StepName)
        {
            // Stays false unless an open window matches, and that decides whether a new instance
            // is built below.
            bool isExist = false;
            // Get the Respective CS Screen name
            var ToBeLoadedWindowName = GetWindowScreenName(StepName);
            try
            {
                //Check if the Window is Opened
                foreach (Window window in (Application.Current).Windows)
                {
                    // The match is on the step name itself, e.g. "WelcomePage", not on the mapped
                    // view name "WelcomeScreen".
                    if (StepName == window.Name)
                    {
                        isExist = true;
                        // Showing the existing window avoids a second instance, and the loop stops
                        // at the first match.
                        window.Show();
                        break;
                    }
                }
                // An empty mapped name leads to a type name with nothing after the namespace, so
                // no view type is found, an exception is raised and the catch below logs it
                // without showing anything.
                if (!isExist)
                {
                    //Open the CS Screen
                    Window window = (Window)Activator.CreateInstance(Type.GetType("CleanTraceInstallerUI.Views." + ToBeLoadedWindowName));
                    window.Show();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a view constructor that throws, is logged and swallowed,
                // so the caller gets no sign that no window opened.
                Utility.SaveLogData(ex);
            }
        }

        /// <summary>
        /// To Close the application 
        /// </summary>
        public static void CloseApplication()
        {
            try
            {
                Application.Current.Shutdown();
            }
            catch (Exception ex)
            {
                // If Shutdown throws, the error is logged first and the process is then killed, so
                // the application ends either way.
                Utility.SaveLogData(ex);
                //Close the application by killing the Process
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Show the warning message box.
        /// </summary>
        /// <param name="Message">The message.</param>
        public static void WarningMessageBox(string Message)
        {
            // MessageBox.Show blocks until OK is clicked, so this message is logged only after the
            // user dismisses it, unlike ErrorMessageBox, which logs first.
            MessageBox.Show(Message, Resource.InstallationTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            Utility.SaveLogData(Message);
        }

        /// <summary>
        /// Information message box.
        /// </summary>
        /// <param name="isSyncManager">Whether the sync option is offered.</param>
        /// <param name="window">The owner window.</param>
        public static MessageBoxResult InfoMessageBox(bool isSyncManager, Window window)
        {
            var infoMessageBox = new CustomInformationBox(isSyncManager);
            infoMessageBox.Owner = window;
            // ShowDialog blocks until a button handler closes the box; if it is closed some other
            // way, result keeps its default, MessageBoxResult.None.
            infoMessageBox.ShowDialog();
            return infoMessageBox.result;
        }

        /// <summary>
        /// Error message box.
        /// </summary>
        /// <param name="Message">The message.</param>
        public static void ErrorMessageBox(string Message, Window window)
        {
            // Logged before the dialog opens, so the message is recorded even if the dialog is
            // never dismissed.
            Utility.SaveLogData(Message);
            var customErrorMessageBox = new CustomErrorMessageBox(Message);
            customErrorMessageBox.Owner = window;
            customErrorMessageBox.ShowDialog();
        }

        /// <summary>
        /// Question message box.
        /// </summary>
        /// <param name="Message">The message.</param>
        public static MessageBoxResult QuestionMessageBox(string Message, Window window)
        {
            var customQuestionBox = new CustomQuestionBox(Message);
            customQuestionBox.Owner = window;
            // Blocks until closed, so result holds Yes, No or the default None when read below.
            customQuestionBox.ShowDialog();
            return customQuestionBox.result;
        }

        /// <summary>
        ///  Get the corresponding Page name from xaml
        /// </summary>
        /// <param name="stepName">This is the code behind file name</param>
        /// <returns></returns>
        public static string GetWindowScreenName(string stepName)
        {
            // A null, unknown or differently cased step name matches no case and returns this
            // empty string.
            var xamlWindowName = string.Empty;
            switch (stepName)
            {
                case "ExtractionPage":
                    xamlWindowName = "ExtractionScreen";
                    break;
                case "WelcomePage":
                    xamlWindowName = "WelcomeScreen";
                    break;
                case "ReadinessPage":
                    xamlWindowName = "Readinesss";
                    break;
                case "DatabaseOptionsPage":
                    xamlWindowName = "DatabaseOptions";
                    break;
                case "AdministratorOptionsPage":
                    xamlWindowName = "AdministratorOptions";
                    break;
                case "ReviewAndInstallPage":
                    xamlWindowName = "ReviewAndInstallScreen";
                    break;
                case "InstallationProgressPage":
                    xamlWindowName = "InstallationProgressScreen";
                    break;
                case "InstallationCompletePage":
                    xamlWindowName = "InstallationCompleteScreen";
                    break;
                case "RepairUpgradePage":
                    xamlWindowName = "RepairUpgradeScreen";
                    break;
                case "UninstallDBPage":
                    xamlWindowName = "UninstallDBScreen";
                    break;
                case "UninstallProgressPage":
                    xamlWindowName = "UninstallProgressScreen";
                    break;
                case "UninstallCompletePage":
                    xamlWindowName = "UninstallComplete";
                    break;
            }
            return xamlWindowName;
        }

        /// <summary>
        /// Each path returns a char equal to myValue: digits, ASCII letters and the listed
        /// punctuation are returned directly, and any other char reaches Convert.ToChar, which
        /// gives the same char back. For example 'é' misses all three ranges and every case and
        /// goes out through the default.
        /// </summary>
        public static char CommonCleanPathString(char myValue)
        {
            // Codes 48 to 57 are '0' to '9'.
            for (int i = 48; i < 58; i++)
            {
                if (myValue == (char)i)
                    return (char)i;
            }
            // Codes 65 to 90 are 'A' to 'Z'.
            for (int i = 65; i < 91; i++)
            {
                if (myValue == (char)i)
                    return (char)i;
            }
            // Codes 97 to 122 are 'a' to 'z'.
            for (int i = 97; i < 123; i++)
            {
                if (myValue == (char)i)
                    return (char)i;
            }
            switch (myValue)
            {
                case '/':
                    return '/';
                case '\\':
                    return '\\';
                case '.':
                    return '.';
                case '-':
                    return '-';
                case '_':
                    return '_';
                case '%':
                    return '%';
                case ':':
                    return ':';
                case ' ':
                    return ' ';
                case '?':
                    return '?';
                case '=':
                    return '=';
                case '$':
                    return '$';
                case '&':
                    return '&';
                case '^':
                    return '^';
                case '@':
                    return '@';
                case '!':
                    return '!';
                case ',':
                    return ',';
                case '`':
                    return '`';
                case '(':
                    return '(';
                case ')':
                    return ')';
                case '{':
                    return '{';
                case '}':
                    return '}';
                case '[':
                    return '[';
                case ']':
                    return ']';
                case '#':
                    return '#';
                case '+':
                    return '+';
                case ';':
                    return ';';
                default:
                    return Convert.ToChar(myValue);
            }
        }

    }
}
