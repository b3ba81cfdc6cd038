/*
 * Plays the game's sounds through AudioSources owned by a MainMono: one looping background source,
 * one looping effect source and a pool of one-shot effect sources. SetCom must be called before
 * Init, because Init reads the sources from that object and fetches the GameData whose values gate
 * playback. Each public method forwards to a private double-underscore version. Those versions
 * record what each source was given with index fields that use -1 for nothing, so repeat requests
 * can be skipped and stop requests can find the right source. Clips are loaded by index from
 * Resources paths on every play.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENTAREL
{
    public class AudioHandle
    {
        private MainMono Com;
        private AudioSource audioBg;
        private AudioSource audioFrLoop;
        /// <summary>
        /// Refers to MainMono's own list of one-shot sources rather than a copy; m_listCurIndex
        /// holds one entry per element, at the same position.
        /// </summary>
        private List<AudioSource> m_listAudioNew;
        /// <summary>
        /// Effect index last started in each one-shot slot, or -1; __ResetIndex rebuilds it to all
        /// -1.
        /// </summary>
        private List<int> m_listCurIndex;
        /// <summary>
        /// Index of the background clip set to play, or -1 after Init or after the background is
        /// switched off.
        /// </summary>
        private int CurBgIndex;
        /// <summary>
        /// Index of the effect on the looping source, or -1 once it is stopped through these
        /// methods.
        /// </summary>
        private int CurIndexLoop;
        /// <summary>
        /// Read in Init; yinYueValue gates background music and yinXiaoValue gates effects, and a
        /// value of 0 blocks new playback.
        /// </summary>
        private GameData gameData;

        /// <summary>
        /// 播放BGindex
        /// </summary>
        /// <param name="index"></param>
        public void PlayBGIndex(int index)
        {
            this.__PlayBGIndex(index);
        }

        /// <summary>
        /// 指定音效播放，传入参数为音效索引
        /// </summary>
        public void PlayIndex(int index, bool loop)
        {
            this.__PlayIndex(index, loop);
        }

        /// <summary>
        /// 关闭指定Index的音效
        /// </summary>
        public void StopIndex(int index)
        {
            this.__StopIndex(index);
        }

        public void SetCom(MainMono com)
        {
            this.Com = com;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            this.__Init();
        }

        /// <summary>
        /// 停止所有音效AudioSource
        /// </summary>
        public void RemoveAtAll()
        {
            this.__RemoveAtAll();
        }

        /// <summary>
        /// 开关BGAudio
        /// </summary>
        /// <param name="bo"></param>
        public void SwitchBgAudio(bool bo)
        {
            this.__SwitchBgAudio(bo);
        }

        public void SwitchAudioAtAll(bool bo)
        {
            this.__SwitchAudioAtAll(bo);
        }

        /// <summary>
        /// 获取音效
        /// </summary>
        public AudioClip GetAudio(int index)
        {
            return this.__GetAudio(index);
        }

        /// <summary>
        /// 停止播放所有音效
        /// </summary>
        public void StopAtAll()
        {
            this.__StopAtAll();
        }

        private void __Init()
        {
            this.m_listAudioNew = this.Com.m_listAudio;
            this.audioBg = this.Com.m_auBG;
            this.audioFrLoop = this.Com.m_auFrontLoop;
            // Must follow the list assignment, because the index list is sized from
            // m_listAudioNew.
            this.__ResetIndex();
            this.CurBgIndex = -1;
            this.CurIndexLoop = -1;
            this.gameData = MainManager.Instance.GetGameData();
        }

        /// <summary>
        /// Replaces the index list with one -1 per source, so 4 sources give [-1,-1,-1,-1]; with no
        /// source list it stays empty.
        /// </summary>
        private void __ResetIndex()
        {
            this.m_listCurIndex = new List<int>();
            if (this.m_listAudioNew != null)
            {
                for (int index = 0; index < this.m_listAudioNew.Count; index++)
                {
                    this.m_listCurIndex.Add(-1);
                }
            }
        }

        /// <summary>
        /// Stops every one-shot source and clears their indices; the looping effect and background
        /// sources keep playing.
        /// </summary>
        private void __StopAtAll()
        {
            if (this.m_listAudioNew != null && this.m_listAudioNew.Count > 0)
            {
                for (int index = 0; index < this.m_listAudioNew.Count; index++)
                {
                    this.m_listAudioNew[index].Stop();
                }

                this.__ResetIndex();
            }
        }

        private void __PlayBGIndex(int index)
        {
            // Asking for the clip that is already set returns without restarting it, so the music
            // does not jump back to the start.
            if (this.CurBgIndex == index)
            {
                return;
            }
            // With music at 0 the request is dropped and CurBgIndex is left unchanged, so the same
            // index can still start later once the value is nonzero.
            if(this.gameData.yinYueValue == 0)
            {
                return;
            }

            this.CurBgIndex = index;

            this.audioBg.Stop();
            this.audioBg.loop = true;
            this.audioBg.clip = this.__GetBGAudio(index);
            this.audioBg.Play();
        }

        private void __PlayIndex(int index,bool loop = false)
        {
            // A looped effect already playing under the same index is left alone; a non-looping
            // request for that index still goes on to the one-shot pool.
            if(this.CurIndexLoop == index && loop && this.audioFrLoop.isPlaying)
            {
                return;
            }

            if(this.gameData.yinXiaoValue == 0)
            {
                return;
            }

            // Only one looping effect plays at a time: a new loop request stops whatever the loop
            // source held and replaces it.
            if(loop == true)
            {
                this.CurIndexLoop = index;

                this.audioFrLoop.Stop();
                this.audioFrLoop.loop = loop;
                this.audioFrLoop.clip = this.__GetAudio(index);
                this.audioFrLoop.Play();
                return;
            }


            // Picks the first non-null idle slot, so with slots 0 and 1 playing and slot 2 idle,
            // the effect goes to slot 2. If every slot is busy, the sound is dropped.
            for (int slot = 0; slot < this.m_listAudioNew.Count; slot++)
            {
                if(this.m_listAudioNew[slot] != null)
                {
                    if(!this.m_listAudioNew[slot].isPlaying)
                    {
                        this.m_listCurIndex[slot] = index;

                        this.m_listAudioNew[slot].Stop();
                        this.m_listAudioNew[slot].loop = loop;
                        this.m_listAudioNew[slot].clip = this.__GetAudio(index);
                        this.m_listAudioNew[slot].Play();
                        return;
                    }
                }
            }
        }

        private void __StopIndex(int index)
        {
            // The loop source is checked first, so stopping an index that is looping stops only
            // the loop and leaves one-shot copies of it playing.
            if (this.CurIndexLoop == index)
            {
                this.audioFrLoop.Stop();
                this.CurIndexLoop = -1;
                return;
            }

            // Stops only the first matching slot still playing, so two overlapping copies need two calls.
            for (int slot = 0; slot < this.m_listCurIndex.Count; slot++)
            {
                if(this.m_listCurIndex[slot] == index && this.m_listAudioNew[slot].isPlaying)
                {
                    this.m_listAudioNew[slot].Stop();
                    this.m_listCurIndex[slot] = -1;
                    return;
                }
            }
        }

        private void __RemoveAtAll()
        {
            // Same as switching all effects off: the one-shot and looping effect sources stop, but
            // the background keeps playing.
            this.__SwitchAudioAtAll(false);
        }

        private void __SwitchBgAudio(bool bo)
        {
            // Turning on replays the clip already on the background source. Turning off resets
            // CurBgIndex, so the next PlayBGIndex call, even with the same index, loads the clip
            // and starts it again.
            if(bo)
            {
                this.audioBg.Play();
            }
            else
            {
                this.audioBg.Stop();
                this.CurBgIndex = -1;
            }
        }

        private void __SwitchAudioAtAll(bool bo)
        {
            // Switching on calls Play on every effect source with the clip it already holds,
            // restarting it, without checking yinXiaoValue or updating the index fields.
            if(bo)
            {
                if (this.m_listAudioNew != null && this.m_listAudioNew.Count > 0)
                {
                    for (int index = 0; index < this.m_listAudioNew.Count; index++)
                    {
                        this.m_listAudioNew[index].Play();
                    }
                }
                this.audioFrLoop.Play();
            }
            else
            {
                // Switching off clears every slot index and the loop index while stopping the
                // sources, so later stop and repeat checks start fresh.
                if (this.m_listAudioNew != null && this.m_listAudioNew.Count > 0)
                {
                    for (int index = 0; index < this.m_listAudioNew.Count; index++)
                    {
                        this.m_listAudioNew[index].Stop();
                        this.m_listCurIndex[index] = -1;
                    }
                }
                this.audioFrLoop.Stop();
                this.CurIndexLoop = -1;
            }
        }

        /// <summary>
        /// Only index 0 maps to a background path; any other index returns null without calling
        /// Resources.Load.
        /// </summary>
        private AudioClip __GetBGAudio(int index)
        {
            string path = "";
            if (index == 0)
            {
                path = "Audio/BGM";
            }

            if (!string.IsNullOrEmpty(path))
            {
                return Resources.Load<AudioClip>(path);
            }

            return null;
        }

        /// <summary>
        /// Maps an effect index to a Resources path and loads it on every call, with no caching; an
        /// index with no case leaves the path empty, so null is returned.
        /// </summary>
        private AudioClip __GetAudio(int index)
        {
            string path = "";
            switch (index)
            {
                case 0:
                    path = "Audio/Button";
                    break;

                case 1:
                    path = "Audio/fire";
                    break;

                case 2:
                    path = "Audio/gold";
                    break;

                case 3:
                    path = "Audio/die";
                    break;

                case 4:
                    path = "Audio/win";
                    break;

                case 5:
                    path = "Audio/fail";
                    break;

                case 6:
                    path = "Audio/UnlockArea";
                    break;

                case 7:
                    path = "Audio/CanUnlockSkin";
                    break;

                case 8:
                    path = "Audio/OpenBox";
                    break;

                case 9:
                    path = "Audio/GetSkinByBox";
                    break;

                case 10:
                    path = "Audio/";
                    break;

                case 11:
                    path = "Audio/";
                    break;

                case 12:
                    path = "Audio/";
                    break;

                case 13:
                    path = "Audio/";
                    break;

                case 14:
                    path = "Audio/";
                    break;

                case 15:
                    path = "Audio/";
                    break;

                case 16:
                    path = "Audio/";
                    break;

                case 17:
                    path = "Audio/";
                    break;

                case 18:
                    path = "Audio/";
                    break;

                case 19:
                    path = "Audio/";
                    break;

                case 20:
                    path = "Audio/";
                    break;

                case 21:
                    path = "Audio/";
                    break;

                case 22:
                    path = "Audio/";
                    break;

                case 23:
                    path = "Audio/";
                    break;

                case 24:
                    path = "Audio/";
                    break;
            }

            if (!string.IsNullOrEmpty(path))
            {
                return Resources.Load<AudioClip>(path);
            }

            return null;
        }

    }
}
