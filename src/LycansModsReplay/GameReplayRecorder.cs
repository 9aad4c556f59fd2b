/*
 * Keeps one in-memory recording per NetworkRunner. StartSession opens it and fixes its start time.
 * RecordAction turns each action into a JSON object string stamped with the seconds since that
 * start. StopSession takes the recording out of the map and writes every line into a new file
 * under Replays in the persistent data path. Calls for a runner with no open recording do nothing,
 * and starting again for the same runner replaces the old recording and drops its actions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Fusion;
using UnityEngine;

namespace LycansMod.Replay
{
    /// <summary>Un enregistrement ouvert par runner, de StartGame à la fin, écrit en JSON dans Replays/.</summary>
    internal static class GameReplayRecorder
    {
        private sealed class Session
        {
            /// <summary>
            /// UTC keeps the elapsed seconds free of local clock shifts such as daylight-saving
            /// changes.
            /// </summary>
            public readonly DateTime Start = DateTime.UtcNow;
            /// <summary>
            /// Each entry is serialized when it is recorded, so later changes to a caller's data
            /// dictionary do not alter it.
            /// </summary>
            public readonly List<string> Actions = new List<string>();
        }

        private static readonly Dictionary<NetworkRunner, Session> Sessions = new Dictionary<NetworkRunner, Session>();

        /// <summary>Son temps part de maintenant.</summary>
        public static void StartSession(NetworkRunner runner)
        {
            Sessions[runner] = new Session();
        }

        /// <summary>Rien si le runner n'a pas d'enregistrement ouvert.</summary>
        public static void RecordAction(NetworkRunner runner, string action, Dictionary<string, object> data)
        {
            if (runner == null || !Sessions.TryGetValue(runner, out Session session)) return;
            session.Actions.Add(Json(new Dictionary<string, object>
            {
                { "time", (DateTime.UtcNow - session.Start).TotalSeconds },
                { "action", action },
                { "data", data }
            }));
        }

        /// <summary>Écrit l'enregistrement dans un fichier, puis le ferme.</summary>
        public static void StopSession(NetworkRunner runner, string reason)
        {
            if (runner == null || !Sessions.TryGetValue(runner, out Session session)) return;
            // The recording is removed before writing, so a second StopSession for this runner
            // does nothing even if the write throws.
            Sessions.Remove(runner);
            string folder = Path.Combine(Application.persistentDataPath, "Replays");
            Directory.CreateDirectory(folder);
            // The name carries the local time down to milliseconds, so names sort by time and the
            // newest file has the greatest name.
            string path = Path.Combine(folder, $"replay_{DateTime.Now:yyyyMMdd_HHmmss_fff}.json");
            File.WriteAllText(path, "{\"reason\": " + Json(reason) + ", \"actions\": [\n  " + string.Join(",\n  ", session.Actions) + "\n]}\n");
            Debug.Log($"[Replay] Partie enregistrée : {path}");
        }

        private static string Json(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case bool flag:
                    return flag ? "true" : "false";
                case IDictionary<string, object> map:
                    return "{" + string.Join(", ", map.Select(pair => Quote(pair.Key) + ": " + Json(pair.Value))) + "}";
                // Numbers are written with the invariant culture, so a duration of 7.5f gives 7.5
                // and never 7,5.
                case IFormattable number:
                    return number.ToString(null, CultureInfo.InvariantCulture);
                default:
                    return Quote(value.ToString());
            }
        }

        private static string Quote(string text)
        {
            StringBuilder json = new StringBuilder("\"");
            foreach (char c in text)
            {
                if (c == '"' || c == '\\') json.Append('\\').Append(c);
                else if (c < ' ') json.Append("\\u").Append(((int)c).ToString("x4"));
                else json.Append(c);
            }
            return json.Append('"').ToString();
        }
    }
}
