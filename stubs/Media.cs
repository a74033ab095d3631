// Stand-in for Unity's assets, renderers, audio and camera: not the real Unity. Nothing is drawn
// or heard; assets are named placeholders and audio only tracks how long it plays.
using System;

namespace UnityEngine
{
    public class Sprite : Object
    {
        Texture2D image;

        // A blank texture named like the sprite.
        public Texture2D texture => image ?? (image = new Texture2D { name = name });
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
    }

    public class PhysicMaterial : Object
    {
    }

    public class AudioClip : Object
    {
        // Seconds; placeholder clips last one second unless the host sets it.
        public float length { get; set; } = 1f;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
        public Material sharedMaterial
        {
            get => material;
            set => material = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
    }

    // isPlaying stays true while the clip (or a one-shot) would still be sounding, in real time.
    public class AudioSource : Behaviour
    {
        double playingUntil, oneShotUntil;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying => (playing && (loop || Time.unscaledTimeD < playingUntil)) || Time.unscaledTimeD < oneShotUntil;

        public void Play()
        {
            if (clip is null) return;
            playing = true;
            playingUntil = Time.unscaledTimeD + clip.length;
        }

        public void Stop()
        {
            playing = false;
            oneShotUntil = 0;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip is null) return;
            oneShotUntil = Math.Max(oneShotUntil, Time.unscaledTimeD + clip.length);
        }
    }

    // Screen and world coordinates are the same here.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.components)
                {
                    if (c is Camera cam && !cam.IsDead && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")) return cam;
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
