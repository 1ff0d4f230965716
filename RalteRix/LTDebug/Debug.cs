using System;
using UnityEngine;

namespace LTDebug
{
    /// <summary>
    /// Hands the engine's log messages and uncaught exceptions to RedirectOutPut with their level.
    /// </summary>
    public static class Debug
    {
        public enum DebugLevel
        {
            INFO,
            WARN,
            ERROR,
            EXCEPTION
        }

        public static bool isForbiddenLocal;

        public static event Action<string, DebugLevel> RedirectOutPut;

        public static void RegistExceptionHandler()
        {
            // Removed first, so a second registration does not report every message twice.
            Application.logMessageReceived -= OnLogMessage;
            Application.logMessageReceived += OnLogMessage;
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
        }

        private static void OnLogMessage(string condition, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Log:
                    Output(condition, DebugLevel.INFO);
                    break;
                case LogType.Warning:
                    Output(condition, DebugLevel.WARN);
                    break;
                case LogType.Exception:
                    Output(condition + "\n" + stackTrace, DebugLevel.EXCEPTION);
                    break;
                default:
                    Output(condition, DebugLevel.ERROR);
                    break;
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Output(e.ExceptionObject.ToString(), DebugLevel.EXCEPTION);
        }

        private static void Output(string msg, DebugLevel type)
        {
            if (RedirectOutPut != null)
            {
                RedirectOutPut(msg, type);
            }
        }
    }
}
