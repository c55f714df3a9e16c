/*
 * Keeps the game's sound and music on/off switches as static flags backed by the PlayerPrefs keys
 * "sound" and "music", where 1 means on and a missing key counts as on. The IsSound and IsMusic
 * getters load the stored values through Instance when read before any instance exists, and
 * Instance creates a persistent SoundManager object if none is in the scene. The On, Off and
 * Switch methods update a flag and its stored key together. PlaySound and PlayMusic pass a group
 * name to MasterAudio only when the matching flag is set.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
        /// <summary>
        /// Set in Start or lazily by Instance, and null until one of them runs.
        /// </summary>
        static SoundManager instance;
        static bool isSound = true;
        static bool isMusic = true;
        
        void Start(){
                instance = this;
                Load();
                DontDestroyOnLoad(gameObject);
        }
        
        public static bool IsMusic{
                get {
                        if(instance == null){
                                Instance.Load();
                        }
                        return isMusic;
                }

                set {
                        isMusic = value;
                }
        }
        
        public static bool IsSound{
                get {
                        if(instance == null){
                                Instance.Load();
                        }
                        return isSound;
                }

                set {
                        isSound = value;
                }
        }
        
        public static SoundManager Instance{
                get {
                        if(instance == null){
                                // Reuses a SoundManager already in the scene, so a new object is
                                // only created when none is found.
                                instance = FindObjectOfType (typeof(SoundManager)) as SoundManager;
                
                                if(instance == null){
                                        instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                                }
                                DontDestroyOnLoad(instance.gameObject);
                        }
                        return instance;
                }
        }
        
        public void Load(){
                 // Any stored value other than 1 reads as off, and with no key saved both flags
                 // default to on.
                 isSound = PlayerPrefs.GetInt("sound", 1) == 1;
                 isMusic = PlayerPrefs.GetInt("music", 1) == 1;
        }
        
        public static void SoundOn(){
                if(!IsSound){
                        IsSound = true;
                        PlayerPrefs.SetInt("sound", 1);
                }
        }
        
        public static void SoundOff(){
                if(IsSound){
                        IsSound = false;
                        PlayerPrefs.SetInt("sound", 0);
                }
        }

        /// <summary>
        /// Reads the saved key directly, so it can differ from IsSound after the IsSound setter is
        /// used without SoundOn or SoundOff.
        /// </summary>
        public static bool SoundState()
        {
            return PlayerPrefs.GetInt("sound", 1) == 1;
        }
        
        public static bool SwitchSound(){
                if(IsSound)
                        SoundOff();
                else
                        SoundOn();
                        
                return IsSound;
        }

        public static bool MusicState()
        {
            return PlayerPrefs.GetInt("music", 1) == 1;
        }

        public static void MusicOn(){
                if(!IsMusic)
                {
                        IsMusic = true;
                        PlayerPrefs.SetInt("music", 1);
                }
        }
        
        public static void MusicOff()
        {
                if(IsMusic)
                {
                        IsMusic = false;
                        PlayerPrefs.SetInt("music", 0);
                // Turning music off also calls MasterAudio.StopEverything, so the stop is not
                // limited to music groups.
                MasterAudio.StopEverything();
            }
        }
        
        public static bool SwitchMusic()
        {
                if(IsMusic)
                        MusicOff();
                else
                        MusicOn();
                        
                return IsMusic;
        }

        public static void PlaySound(string group)
        {
                if(IsSound)
                        MasterAudio.PlaySound(group);
        }
    
        public static void PlayMusic(string group)
        {
                if(IsMusic)
                        MasterAudio.PlaySound(group);
        }

        public static void StopSound(string group)
        {
            MasterAudio.StopAllOfSound(group);
        }
}
