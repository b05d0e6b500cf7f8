/*
 * Drives ULogConsole through engine frames and reads what it drew in the last frame from
 * EngineHost.LastFrame as text and colour pairs. The constructor destroys CoroutineManager's
 * object and clears the private static _instance field, so each test gets a new console. Tests log
 * messages, set Input.touchCount or click buttons by label, run frames and inspect the drawn
 * texts. Dispose resets the touch count so it does not carry into the next test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace UnityFramework.Tests
{
    public class ULogConsoleTests : IDisposable
    {
        private readonly ULogConsole _console;

        public ULogConsoleTests()
        {
            // The console is made once for good: destroying CoroutineManager unhooks the last
            // test's console, and clearing the instance lets a new one be made.
            UnityEngine.Object.Destroy(CoroutineManager.Instance.gameObject);
            // GetField needs the exact private name _instance; if it finds nothing it returns null
            // and SetValue throws here.
            typeof(ULogConsole).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            _console = ULogConsole.Instance;
        }

        public void Dispose()
        {
            Input.touchCount = 0;
        }

        private static List<string> Texts()
        {
            // Keeps only the text of each item drawn in the last frame, dropping the colours.
            return EngineHost.LastFrame.Select(drawn => drawn.text).ToList();
        }

        [Fact]
        public void Log_messages_show_in_their_colours_until_Clear()
        {
            Debug.Log("plain");
            Debug.LogWarning("careful");
            Debug.LogError("broken");
            Exception thrown = null;
            try
            {
                throw new InvalidOperationException("boom");
            }
            catch (Exception e)
            {
                thrown = e;
            }
            Debug.LogException(thrown);
            // After one frame, the entries are drawn white for logs, yellow for warnings and red
            // for errors and exceptions; an exception is shown as type, message, " || " and its
            // stack trace.
            EngineHost.RunFrame(0.1f);

            Assert.Contains(("plain", Color.white), EngineHost.LastFrame);
            Assert.Contains(("careful", Color.yellow), EngineHost.LastFrame);
            Assert.Contains(("broken", Color.red), EngineHost.LastFrame);
            Assert.Contains(("InvalidOperationException: boom || " + thrown.StackTrace, Color.red), EngineHost.LastFrame);

            EngineHost.Click("Clear");
            // The check comes two frames after the click: the entries are gone, but the Console
            // title is still drawn, so the window stays open.
            EngineHost.RunFrame(0.1f);
            EngineHost.RunFrame(0.1f);
            Assert.DoesNotContain("plain", Texts());
            Assert.Contains("Console", Texts());
        }

        [Fact]
        public void Collapse_hides_only_a_message_repeated_right_after_itself()
        {
            Debug.Log("again");
            Debug.Log("again");
            Debug.Log("between");
            Debug.Log("again");

            // With Collapse on, only the second of the two adjacent again entries is hidden and
            // the one after between remains, so each message is compared only with the one just
            // before it.
            EngineHost.Click("Collapse");
            EngineHost.RunFrame(0.1f);
            EngineHost.RunFrame(0.1f);

            Assert.Equal(new[] { "again", "between", "again" }, Texts().Where(text => text == "again" || text == "between"));
        }

        [Fact]
        public void Four_fingers_toggle_the_window_once_a_gesture()
        {
            // The window is drawn at the start, so four touches hide it, and holding them for a
            // second frame does not toggle it back.
            Input.touchCount = 4;
            EngineHost.RunFrame(0.1f);
            Assert.Empty(EngineHost.LastFrame);
            EngineHost.RunFrame(0.1f);
            Assert.Empty(EngineHost.LastFrame);

            // Lifting the fingers changes nothing; only a fresh four-finger touch draws the window
            // again.
            Input.touchCount = 0;
            EngineHost.RunFrame(0.1f);
            Assert.Empty(EngineHost.LastFrame);
            Input.touchCount = 4;
            EngineHost.RunFrame(0.1f);
            Assert.Contains("Console", Texts());
        }

        [Fact]
        public void The_clear_data_button_deletes_every_saved_key()
        {
            PlayerPrefs.SetString("level", "3");
            PlayerPrefs.SetString("name", "ada");

            EngineHost.Click("清空数据");
            EngineHost.RunFrame(0.1f);

            Assert.False(PlayerPrefs.HasKey("level"));
            Assert.False(PlayerPrefs.HasKey("name"));
        }

        [Fact]
        public void The_fps_and_memory_readouts_are_drawn_only_while_shown()
        {
            // 32 frames of 1/64 second make half a second of game time, after which the FPS
            // readout is expected to start with 64.
            for (int i = 0; i < 32; i++)
            {
                EngineHost.RunFrame(1f / 64);
            }
            Assert.Contains(Texts(), text => text.StartsWith("FPS: 64"));
            Assert.Contains(Texts(), text => text.StartsWith("Memory: "));

            // Four touches hide the window, and the FPS and memory readouts are no longer drawn
            // either.
            Input.touchCount = 4;
            EngineHost.RunFrame(1f / 64);
            Assert.DoesNotContain(Texts(), text => text.StartsWith("FPS") || text.StartsWith("Memory"));
        }

        [Fact]
        public void Once_CoroutineManager_is_destroyed_the_console_neither_updates_nor_draws()
        {
            int updates = 0;
            int draws = 0;
            _console.onUpdateCallback += () => updates++;
            _console.onGUICallback += () => draws++;
            EngineHost.RunFrame(0.1f);
            Assert.Equal(1, updates);
            Assert.Equal(1, draws);

            // Once CoroutineManager's object is destroyed, later frames run neither callback and
            // draw nothing.
            UnityEngine.Object.Destroy(CoroutineManager.Instance.gameObject);
            EngineHost.RunFrame(0.1f);

            Assert.Equal(1, updates);
            Assert.Equal(1, draws);
            Assert.Empty(EngineHost.LastFrame);
        }
    }
}
