// Stand-in for the Unity engine, not Unity's code: resources, sprites, animators, sound, camera and
// 2D colliders, in their plainest form (nothing is drawn and no sound is made).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    // ########################################################################
    // Loads Resources/PATH beside the program: .png a Texture2D, .controller a RuntimeAnimatorController,
    // .wav an AudioClip, each named after its file; a missing file gives null
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            string filePath = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(filePath + ".png"))
            {
                asset = new Texture2D { name = name };
            }
            else if (File.Exists(filePath + ".controller"))
            {
                asset = new RuntimeAnimatorController(name, File.ReadAllLines(filePath + ".controller"));
            }
            else if (File.Exists(filePath + ".wav"))
            {
                asset = new AudioClip { name = name };
            }
            loaded[path] = asset;
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    // ########################################################################
    public class Texture2D : Object
    {
    }

    // ########################################################################
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // In this stub the rect and pivot are ignored and the sprite only keeps its texture,
            // unlike Unity, which uses them for the sprite's area and pivot.
            return new Sprite { texture = texture };
        }
    }

    // ########################################################################
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
        public bool enabled = true;
    }

    // ########################################################################
    // A state of an animator controller: a loop, or a clip of a length in seconds
    public class AnimationClip : Object
    {
        public float length;
    }

    // ########################################################################
    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    // ########################################################################
    // Placeholder controller: one state a line, "Idle" loops, "Attack 0.4" plays 0.4 s and then the
    // animator goes back to the first line's state
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<AnimationClip> states = new List<AnimationClip>();

        internal RuntimeAnimatorController(string name, string[] lines)
        {
            this.name = name;
            foreach (string line in lines)
            {
                string[] fields = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length > 0)
                {
                    float length = fields.Length > 1 ? float.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture) : 0f;
                    this.states.Add(new AnimationClip { name = fields[0], length = length });
                }
            }
        }
    }

    // ########################################################################
    public class Animator : Behaviour
    {
        private RuntimeAnimatorController controller;
        private AnimationClip currentState;
        private float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return this.controller; }
            set
            {
                this.controller = value;
                this.currentState = value?.states[0];
                this.stateTime = 0f;
            }
        }

        public void Play(string stateName)
        {
            AnimationClip state = this.controller?.states.Find(clip => clip.name == stateName);
            if (state != null)
            {
                this.currentState = state;
                this.stateTime = 0f;
            }
        }

        /// <summary>
        /// In this stub the call does nothing, unlike Unity, where it sets a float parameter that
        /// the controller's transitions can read.
        /// </summary>
        public void SetFloat(string name, float value)
        {
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (this.currentState == null)
            {
                return new AnimatorClipInfo[0];
            }
            return new AnimatorClipInfo[] { new AnimatorClipInfo { clip = this.currentState } };
        }

        // The animator advances after the scripts' Update of the frame
        private void Update()
        {
            if (this.currentState != null && this.currentState.length > 0f)
            {
                this.stateTime += Time.deltaTime;
                if (this.stateTime >= this.currentState.length)
                {
                    this.runtimeAnimatorController = this.controller;
                }
            }
        }
    }

    // ########################################################################
    public class AudioClip : Object
    {
    }

    // ########################################################################
    // No sound device: a source only knows which clip it plays
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            // In this stub isPlaying is set true only when there is a clip and never turns false
            // by itself, unlike Unity, where it becomes false once a non-looping clip ends.
            this.isPlaying = this.clip != null;
        }

        /// <summary>
        /// In this stub the clip is ignored and nothing is recorded, unlike Unity, which plays the
        /// clip once without replacing the source's clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    // ########################################################################
    public class Camera : Behaviour
    {
        public Color backgroundColor;
    }

    // ########################################################################
    // A box of size around its object's position plus offset
    public class Collider2D : Behaviour
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        internal bool Overlaps(Collider2D other)
        {
            Vector3 distance = this.transform.position - other.transform.position;
            return Math.Abs(distance.x + this.offset.x - other.offset.x) < (this.size.x + other.size.x) / 2 &&
                Math.Abs(distance.y + this.offset.y - other.offset.y) < (this.size.y + other.size.y) / 2;
        }
    }
}
