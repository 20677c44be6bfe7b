using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Sounds and background music by clip name, each on an <see cref="AudioSource"/> of this
    /// object and known by an id. Music and sound can be switched off; both switches are kept in
    /// PlayerPrefs (on by default). No sound starts while sound is off; the music stops while music
    /// is off and starts again when it is turned back on.
    /// </summary>
    public class AudioMgr : TMonoSingleton<AudioMgr>
    {
        private const string KEY_MUSIC = "AudioMgr_MusicEnable";
        private const string KEY_SOUND = "AudioMgr_SoundEnable";

        private class Playing
        {
            public AudioSource source;
            public Action callback;
        }

        private readonly ResLoader m_Loader = ResLoader.Allocate("AudioMgr");
        private readonly Dictionary<int, Playing> m_Playing = new Dictionary<int, Playing>();
        private readonly Stack<AudioSource> m_FreeSources = new Stack<AudioSource>();
        private int m_NextId;
        private int m_BgId = -1;
        private string m_BgName;
        private float m_BgVolume = 1f;

        public bool isMusicEnable
        {
            get { return PlayerPrefs.GetInt(KEY_MUSIC, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(KEY_MUSIC, value ? 1 : 0);
                if (!value)
                {
                    Stop(m_BgId);
                }
                else if (m_BgName != null && !m_Playing.ContainsKey(m_BgId))
                {
                    StartBg();
                }
            }
        }

        public bool isSoundEnable
        {
            get { return PlayerPrefs.GetInt(KEY_SOUND, 1) == 1; }
            set { PlayerPrefs.SetInt(KEY_SOUND, value ? 1 : 0); }
        }

        /// <summary>
        /// Plays the clip (under the given id, replacing what played under it, or a new one) and
        /// returns its id, or -1 when sound is off or there is no such clip. The callback runs when
        /// a sound that does not loop has ended.
        /// </summary>
        public int PlaySound(string name, bool loop = false, Action callback = null, int id = -1)
        {
            if (!isSoundEnable)
            {
                return -1;
            }
            return Play(name, loop, callback, id, 1f);
        }

        /// <summary>
        /// Plays the background music (in a loop, in place of the one before) and returns its id;
        /// while music is off it only remembers it.
        /// </summary>
        public int PlayBg(string name)
        {
            Stop(m_BgId);
            m_BgName = name;
            m_BgVolume = 1f;
            m_BgId = ++m_NextId;
            if (isMusicEnable)
            {
                StartBg();
            }
            return m_BgId;
        }

        public void SetVolume(int id, float volume)
        {
            if (id == m_BgId)
            {
                m_BgVolume = volume;
            }
            Playing playing;
            if (m_Playing.TryGetValue(id, out playing))
            {
                playing.source.volume = volume;
            }
        }

        private void StartBg()
        {
            Play(m_BgName, true, null, m_BgId, m_BgVolume);
        }

        private int Play(string name, bool loop, Action callback, int id, float volume)
        {
            AudioClip clip = m_Loader.LoadSync(name) as AudioClip;
            if (clip == null)
            {
                return -1;
            }
            if (id == -1)
            {
                id = ++m_NextId;
            }
            Stop(id);
            AudioSource source = m_FreeSources.Count > 0 ? m_FreeSources.Pop() : gameObject.AddComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            source.volume = volume;
            source.Play();
            Playing playing = new Playing();
            playing.source = source;
            playing.callback = callback;
            m_Playing.Add(id, playing);
            return id;
        }

        private void Stop(int id)
        {
            Playing playing;
            if (m_Playing.TryGetValue(id, out playing))
            {
                playing.source.Stop();
                m_Playing.Remove(id);
                m_FreeSources.Push(playing.source);
            }
        }

        private void Update()
        {
            List<int> ended = null;
            foreach (KeyValuePair<int, Playing> pair in m_Playing)
            {
                if (!pair.Value.source.loop && !pair.Value.source.isPlaying)
                {
                    if (ended == null)
                    {
                        ended = new List<int>();
                    }
                    ended.Add(pair.Key);
                }
            }
            if (ended == null)
            {
                return;
            }
            for (int i = 0; i < ended.Count; i++)
            {
                Playing playing;
                // An earlier callback may have stopped or replaced it.
                if (!m_Playing.TryGetValue(ended[i], out playing) || playing.source.isPlaying)
                {
                    continue;
                }
                Stop(ended[i]);
                if (playing.callback != null)
                {
                    playing.callback();
                }
            }
        }
    }
}
