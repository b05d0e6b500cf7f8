/*
 * Tests BroadcastManager's static listener tables, keyed by a ushort event type, for listeners
 * taking zero to three arguments. Each test instance calls CleanUp first, so listeners left by an
 * earlier test stay silent, and each test uses its own event numbers. Listeners append to _heard,
 * so the assertions check both which listeners ran and in what order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace UnityFramework.Tests
{
    public class BroadcastManagerTests
    {
        private readonly List<string> _heard = new List<string>();

        public BroadcastManagerTests()
        {
            BroadcastManager.CleanUp();
        }

        /// <summary>
        /// Sends the event once for each arity with the fixed arguments 5, "x" and true, so each
        /// recorded entry shows which broadcast reached which listener.
        /// </summary>
        private void BroadcastAll(ushort eventType)
        {
            BroadcastManager.Broadcast(eventType);
            BroadcastManager.Broadcast(eventType, 5);
            BroadcastManager.Broadcast(eventType, 5, "x");
            BroadcastManager.Broadcast(eventType, 5, "x", true);
        }

        [Fact]
        public void Listeners_of_0_to_3_arguments_hear_their_broadcast_until_removed()
        {
            Callback none = () => _heard.Add("0");
            Callback<int> one = a => _heard.Add("1:" + a);
            Callback<int, string> two = (a, b) => _heard.Add("2:" + a + b);
            Callback<int, string, bool> three = (a, b, c) => _heard.Add("3:" + a + b + c);
            Callback<int> other = a => _heard.Add("other:" + a);
            BroadcastManager.AddListener(1, none);
            BroadcastManager.AddListener(1, one);
            // other shares one's signature and is added between one and two; it later stays as the
            // only listener, so removal takes out only the given delegate.
            BroadcastManager.AddListener(1, other);
            BroadcastManager.AddListener(1, two);
            BroadcastManager.AddListener(1, three);

            BroadcastAll(1);
            // Each broadcast reaches only the listeners whose argument types match, and two
            // listeners of one signature run in the order they were added.
            Assert.Equal(new[] { "0", "1:5", "other:5", "2:5x", "3:5xTrue" }, _heard);

            BroadcastManager.RemoveListener(1, none);
            BroadcastManager.RemoveListener(1, one);
            BroadcastManager.RemoveListener(1, two);
            BroadcastManager.RemoveListener(1, three);
            _heard.Clear();
            BroadcastAll(1);
            Assert.Equal(new[] { "other:5" }, _heard);
        }

        [Fact]
        public void A_listener_of_another_signature_logs_an_error_and_is_ignored()
        {
            BroadcastManager.AddListener<int>(2, a => _heard.Add("int"));

            // The int listener fixes the event's signature, so adding a string listener logs an
            // error instead of throwing, and the string listener never runs.
            var logs = Logs.During(() => BroadcastManager.AddListener<string>(2, s => _heard.Add("string")));

            Assert.Contains(logs, log => log.type == LogType.Error && log.message.Contains("inconsistent signature"));
            BroadcastManager.Broadcast(2, 7);
            Assert.Equal(new[] { "int" }, _heard);
        }

        [Fact]
        public void Broadcasting_other_argument_types_throws_and_an_unheard_event_does_nothing()
        {
            BroadcastManager.AddListener<int>(3, a => _heard.Add("int"));

            // A long argument does not match the int listener even though 7 fits, so Broadcast
            // throws; event 4 has no listeners and ignores the mismatch.
            Exception error = Assert.ThrowsAny<Exception>(() => BroadcastManager.Broadcast(3, 7L));
            Assert.Contains("different signature", error.Message);
            BroadcastManager.Broadcast(4, 7L);
            Assert.Empty(_heard);
        }

        [Fact]
        public void CleanUp_empties_every_table()
        {
            BroadcastManager.AddListener(5, () => _heard.Add("0"));
            BroadcastManager.AddListener<int>(5, a => _heard.Add("1"));
            BroadcastManager.AddListener<int, string>(5, (a, b) => _heard.Add("2"));
            BroadcastManager.AddListener<int, string, bool>(5, (a, b, c) => _heard.Add("3"));

            // The listeners cover all four arities on one event, so the empty result shows CleanUp
            // cleared each table.
            BroadcastManager.CleanUp();

            BroadcastAll(5);
            Assert.Empty(_heard);
        }

        [Fact]
        public void PrintEventTable_logs_each_registered_event()
        {
            BroadcastManager.AddListener(10, () => { });
            BroadcastManager.AddListener<int>(11, a => { });
            BroadcastManager.AddListener<int, string>(12, (a, b) => { });
            BroadcastManager.AddListener<int, string, bool>(13, (a, b, c) => { });

            // Each event's line is expected to start with its number once trimmed.
            var logs = Logs.During(BroadcastManager.PrintEventTable);

            foreach (string eventType in new[] { "10", "11", "12", "13" })
            {
                Assert.Contains(logs, log => log.message.Trim().StartsWith(eventType));
            }
        }
    }
}
