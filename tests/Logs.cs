/*
 * Collects every message logged while an action runs, with its type, by hooking
 * Application.logMessageReceived; the finally unhooks the handler even if the action throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityFramework.Tests
{
    static class Logs
    {
        public static List<(string message, LogType type)> During(Action action)
        {
            List<(string message, LogType type)> logs = new List<(string message, LogType type)>();
            Application.LogCallback record = (message, stackTrace, type) => logs.Add((message, type));
            Application.logMessageReceived += record;
            try
            {
                action();
            }
            finally
            {
                Application.logMessageReceived -= record;
            }
            return logs;
        }
    }
}
