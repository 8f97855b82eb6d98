/*
 * Plays sound effects and music through one AudioSource per AudioSourceType, using clips loaded
 * from Resources and grouped by name. OnSingletonInit loads and groups the clips, then creates the
 * sources as children of this object. Every other method looks up clips and sources by string
 * keys. Each type owns a single source, so playing a new clip on a type cuts off the clip already
 * playing there. Music and effects volume changes are also written to DataManager's game data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvriDor.Managers
{
    public class SoundManager : WSingleton<SoundManager>
    {
        public AudioClip[] sfxClips;
        public AudioSource sfxSource;

        ResourcesManager resManager;

        /// <summary>
        /// The key is the part of a clip name before its first underscore, or the whole name if
        /// there is no underscore; the value holds that group's clips in load order.
        /// </summary>
        Dictionary<string, List<AudioClip>> audioDict;

        /// <summary>
        /// Keyed by AudioSourceType names, so adding an enum member also adds a source.
        /// </summary>
        Dictionary<string, AudioSource> sourceDict;

        string[] sourceTypeStrings;

        GameObject sourcePrefab;

        public enum AudioSourceType
        {
            UI,
            BgMusic,
            StackingUp_Freeze,
            StackingUp_Slice,
            StackingUp_Scrape,
            brick,
            block

        }

        public enum BrickMusic
        {
            bgMusic,
            dragMusic,
            dropMusic,
            passMusic,
            btnMusic,
            blockbgm,
            floow,
            rotate,
            desCubeMusic,
            gameOverMusic,
            rewardRedPacket

        }
        public enum Clips_StackingUp
        {
            BeginGame,
            Restart,
            BrickScrape,
            BrickSlice,
            PerfectFreeze
        }

        public int pitchLevelAmount = 10;//PS: Max amount should be 30, which will ensure continuous Pitch change in music.

        float pitchPerLevel;

        float basePitch; //Serve as a base pitch value in a music clip.


        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
            Initialize();
        }

        void Start()
        {
        }

        void Initialize()
        {
            //Get ResourceManager instance
            resManager = ResourcesManager.Instance;
            //Load clips
            LoadAudioClips();

            //Add AudioSources
            AddAudioSources();

        }

        /// <summary>
        /// Groups consecutive clips that share a prefix: the names Slice_1, Slice_2 and Freeze give
        /// the key Slice with two clips and the key Freeze with one. The inner loop walks past the
        /// group, and the i-- undoes the step the for loop adds next. Clips with the same prefix
        /// must be adjacent in the loaded array, because a key seen again later makes
        /// Dictionary.Add throw.
        /// </summary>
        void LoadAudioClips()
        {
            //Store clips
            audioDict = new Dictionary<string, List<AudioClip>>();

            AudioClip[] clipArray = resManager.GetAudioClips();

            string lastSpiltString = null;

            for (int i = 0; i < clipArray.Length; i++)
            {
                //Analyze name, use index Zero of the spilt string get by underline(_) as index
                if (clipArray[i].name.Contains("_"))
                {
                    List<AudioClip> tempList = new List<AudioClip>();
                    string[] spiltClipNameArray = clipArray[i].name.Split('_');
                    lastSpiltString = spiltClipNameArray[0]; //Record for final substract.

                    do
                    {
                        tempList.Add(clipArray[i]);
                        i++;
                    } while (i < clipArray.Length && clipArray[i].name.Split('_')[0] == lastSpiltString); //Add list and reset index to loop until other kind of clip appear.

                    audioDict.Add(spiltClipNameArray[0], tempList);
                    i--; //Substract by one to compensate index for the first index appear different kind of music.
                }
                else
                {
                    List<AudioClip> tempList = new List<AudioClip>();
                    tempList.Add(clipArray[i]);
                    audioDict.Add(clipArray[i].name, tempList);
                }
            }
        }

        void AddAudioSources()
        {
            // Loaded once and instantiated once per source type; the prefab must carry an
            // AudioSource.
            sourcePrefab = resManager.CreateGameObject("AudioSource_Default");
            sourceDict = new Dictionary<string, AudioSource>();
            sourceTypeStrings = Enum.GetNames(typeof(AudioSourceType));
            for (int i = 0; i < sourceTypeStrings.Length; i++)
            {
                //Create and take reference
                GameObject sourceGO = GameObject.Instantiate(sourcePrefab);
                sourceGO.transform.SetParent(this.transform);
                //Change name
                sourceGO.name = sourceTypeStrings[i];
                //Add audio source component to dictionary
                sourceDict.Add(sourceTypeStrings[i], sourceGO.GetComponent<AudioSource>());
            }
        }

        /// <summary>
        /// Lets callers pick a valid index for the index overloads; an unknown name throws
        /// KeyNotFoundException.
        /// </summary>
        public int GetClipListLength(string clipName)
        {
            return audioDict[clipName].Count;
        }

        /// <summary>
        /// Play sound effect by clip name.
        /// </summary>
        /// <param name="clipName"></param>
        public void PlaySfx(AudioSourceType sourceType, string clipName, bool isLoop = false)
        {
            // Always plays the first clip of the group at normal pitch; clipName must be a key
            // built by LoadAudioClips.
            AudioSource currentSource = sourceDict[sourceType.ToString()];
            currentSource.clip = audioDict[clipName][0];
            currentSource.pitch = 1.0f;
            currentSource.loop = isLoop;
            currentSource.Play();
        }

        /// <summary>
        /// Play sound effect when clip in that index of list contain more than one.
        /// </summary>
        /// <param name="clipName"></param>
        /// <param name="index"></param>
        public void PlaySfx(AudioSourceType sourceType, string clipName, int index)
        {
            // An index past the end is clamped to the last clip with a warning, so index 5 on a
            // three-clip group plays clip 2. loop is not set here, so it stays as the last call
            // left it on this source.
            AudioSource currentSource = sourceDict[sourceType.ToString()];
            if (index >= audioDict[clipName].Count)
            {
                index = audioDict[clipName].Count - 1;
                Debug.LogWarning("Input index for " + clipName + " List is out of range. Playing clip of the last index.");
            }

            currentSource.clip = audioDict[clipName][index];
            currentSource.pitch = 1.0f;
            currentSource.Play();
        }

        /// <summary>
        /// Same clamping as the overload above, but with a pitch chosen by the caller instead of 1.
        /// </summary>
        public void PlaySfx(AudioSourceType sourceType, string clipName, int index, float pitch)
        {
            AudioSource currentSource = sourceDict[sourceType.ToString()];
            if (index >= audioDict[clipName].Count)
            {
                index = audioDict[clipName].Count - 1;
                Debug.LogWarning("Input index for " + clipName + " List is out of range. Playing clip of the last index.");
            }

            currentSource.clip = audioDict[clipName][index];
            currentSource.pitch = pitch;
            currentSource.Play();
        }

        /// <summary>
        /// Stop sound effect.
        /// </summary>
        public void StopSfx(AudioSourceType sourceType)
        {
            AudioSource currentSource = sourceDict[sourceType.ToString()];
            currentSource.Stop();
        }

        /// <summary>
        /// Stops every source, including the music source.
        /// </summary>
        public void StopAllSfx()
        {
            for (int i = 0; i < sourceTypeStrings.Length; i++)
            {
                sourceDict[sourceTypeStrings[i]].Stop();
            }
        }

        /// <summary>
        /// Changes only the BgMusic source and also stores the value in GameData.musicVolume.
        /// </summary>
        public void AdjustMusicVolume(float volume)
        {
            AudioSource currentSource = sourceDict[AudioSourceType.BgMusic.ToString()];
            currentSource.volume = volume;

            //Also update volume data in data manager(Old DataMgr).
            DataManager.Instance.GameData.musicVolume = volume;
        }


        /// <summary>
        /// Sets every source except BgMusic, matched by name, and stores the value in
        /// GameData.sfxVolume.
        /// </summary>
        public void AdjustSfxVolume(float volume)
        {
            for (int i = 0; i < sourceTypeStrings.Length; i++)
            {
                if (sourceTypeStrings[i] != AudioSourceType.BgMusic.ToString())
                {
                    AudioSource currentSource = sourceDict[sourceTypeStrings[i]];
                    currentSource.volume = volume;
                }
            }

            //Also update volume data in data manager(Old DataMgr).
            DataManager.Instance.GameData.sfxVolume = volume;
        }

        /// <summary>
        /// Changes one source without storing the value, so a later AdjustSfxVolume or
        /// AdjustMusicVolume call overrides it.
        /// </summary>
        public void AdjustAudioSourceVolume(AudioSourceType sourceType, float volume)
        {
            AudioSource currentSource = sourceDict[sourceType.ToString()];
            currentSource.volume = volume;
        }

    }
}
