// Stand-ins for third-party code the game imports: EasyButtons (editor buttons), Hellmade.Sound
// (EazySoundManager, no audio device), GameAnalyticsSDK (analytics service: logs each event),
// SimpleJSON (parsing handed on to System.Text.Json) and Facebook.Unity (nothing of it is called).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace EasyButtons
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute { }
}

namespace Hellmade.Sound
{
    public class Audio
    {
        public AudioClip Clip;
        public bool IsMusic;
        public bool Activated { get; private set; } = true;
        /// <summary>
        /// Stays true until Stop, because nothing plays here; in EazySoundManager a non-looping
        /// sound stops playing when its clip ends.
        /// </summary>
        public bool IsPlaying => Activated;
        public void Stop() => Activated = false;
    }

    public static class EazySoundManager
    {
        static readonly Dictionary<int, Audio> audios = new Dictionary<int, Audio>();
        static int nextId;
        public static float GlobalVolume = 1;

        static int Play(Audio audio)
        {
            audios[++nextId] = audio;
            return nextId;
        }

        public static int PlaySound(AudioClip clip, float volume = 1, bool loop = false) => Play(new Audio { Clip = clip });
        public static int PlayMusic(AudioClip clip, float volume, bool loop, bool persist, float fadeInSeconds, float fadeOutSeconds) =>
            Play(new Audio { Clip = clip, IsMusic = true });
        public static Audio GetAudio(int audioID) => audios.TryGetValue(audioID, out Audio a) ? a : null;
        public static void StopAllSounds()
        {
            foreach (Audio a in audios.Values.Where(a => !a.IsMusic)) a.Stop();
        }
        public static void StopAll()
        {
            foreach (Audio a in audios.Values) a.Stop();
        }
    }
}

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event: " + eventName + " " + eventValue);
        }
    }
}

namespace SimpleJSON
{
    public class JSONNode
    {
        readonly JsonElement element;
        JSONNode(JsonElement element) { this.element = element; }
        /// <summary>
        /// A missing key gives null here, so a chained lookup throws; SimpleJSON returns an empty
        /// placeholder node instead.
        /// </summary>
        public JSONNode this[string key] => element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out JsonElement v) ? new JSONNode(v) : null;
        public string Value => element.ValueKind == JsonValueKind.String ? element.GetString() : element.ToString();
        internal static JSONNode Parse(string json) => new JSONNode(JsonDocument.Parse(json).RootElement);
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => JSONNode.Parse(aJSON);
    }
}

namespace Facebook.Unity
{
    public static class FB { }
}
