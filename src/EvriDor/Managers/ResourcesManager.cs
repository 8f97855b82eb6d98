/*
 * Loads assets by path from Unity Resources folders: prefabs, UI, cameras, sprites, textures,
 * materials, audio clips and particle prefabs. None of these methods instantiate anything; callers
 * receive the asset and must Instantiate prefabs themselves, as SoundManager does. Resources.Load
 * returns null when no asset exists at the built path.
 */
using UnityEngine;

namespace EvriDor.Managers
{
    public class ResourcesManager : WSingleton<ResourcesManager>
    {
        GameObject mainUI;
        GameObject contain;


        //UI对象
        public GameObject UIGO;
        public GameObject mainUIGO;
        public GameObject levelUIGO;
        
        public GameObject levelItemsGO;
        public GameObject scorePointGO;
        public GameObject failUIGO;
        public GameObject winUIGO;
        public GameObject pauseUIGO;
        public GameObject skinTipsGO;
        public GameObject skinUIGO;
        public GameObject rankUIGO;
        public AudioSource mainBGMusic;

        /// <summary>
        /// Private, so other code cannot create instances with new and has to reach the instance
        /// through Instance.
        /// </summary>
        private ResourcesManager() { }


        public override void OnSingletonInit()
        {
            base.OnSingletonInit();
        }

        public GameObject CreateGameObject(string objName)
        {
            return Resources.Load<GameObject>("Prefabs/" + objName);
        }

        /// <summary>
        /// Only StackingUp has a camera prefab; any other mode logs a warning and returns null, so
        /// callers must handle null.
        /// </summary>
        public GameObject CreateCamera(GameController.GamePlayMode mode)
        {
            if (mode == GameController.GamePlayMode.StackingUp)
            {
                return Resources.Load<GameObject>("Prefabs/Camera/CameraHolder");
            }

            Debug.LogWarning("Can't find existed GamePlayMode. Won't create camera!");
            return null;
        }

        public Sprite CreateSpriteObj(string spriteName)
        {
            return Resources.Load<Sprite>("Icons/" + spriteName);
        }

        /// <summary>
        /// UIName is a prefab name under Prefabs/UI; as with cameras, only StackingUp is served.
        /// </summary>
        public GameObject CreateUI(string UIName, GameController.GamePlayMode mode)
        {
            if (mode == GameController.GamePlayMode.StackingUp)
            {
                return Resources.Load<GameObject>("Prefabs/UI/" + UIName);
            }

            Debug.LogWarning("Can't find existed GamePlayMode. Won't create UI!");
            return null;
        }

        public Texture CreateTextureObj(string textureName)
        {
            return Resources.Load<Texture>("Icons/" + textureName);
        }

        /// <summary>
        /// Loads every clip under Audios; SoundManager then groups them by name prefix.
        /// </summary>
        public AudioClip[] GetAudioClips()
        {
            return Resources.LoadAll<AudioClip>("Audios/");
        }

        public Material GetMaterial(string matName)
        {
            return Resources.Load<Material>("Materials/" + matName);
        }

        /// <summary>
        /// Returns all materials in the folder named bgName under Materials.
        /// </summary>
        public Material[] GetBgRelatedMaterial(string bgName)
        {
            return Resources.LoadAll<Material>("Materials/" + bgName + "/");
        }
        public GameObject CreateBgParticle(string parName)
        {
            return Resources.Load<GameObject>("Particales/" + parName);
        }

        /// <summary>
        /// Loads the particle prefab and returns the ParticleSystem component of the prefab asset,
        /// not of a scene copy.
        /// </summary>
        public ParticleSystem CreateParticleSystem(string name)
        {
            return Resources.Load<GameObject>("Particales/" + name).GetComponent<ParticleSystem>();
        }
        public Material GetBallEffMat(string name)
        {
            return Resources.Load<Material>("Textures/eff_tex/Materials/baikuai_tuowei_" + name);
        }

    }
}
