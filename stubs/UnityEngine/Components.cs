// Stand-in for the Unity engine's built-in components: Rigidbody and CharacterController (plain
// motion on a ground plane, no real physics engine), Animation, Animator, NavMeshAgent (walks
// straight to its destination), AudioSource, Camera, renderers and materials, video, and blank
// assets (AudioClip, Texture, Sprite) that stand for missing art.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        private Vector3 relativeForce;
        private Vector3 relativeTorque;

        public void AddRelativeForce(Vector3 force)
        {
            relativeForce += force;
        }

        public void AddRelativeTorque(Vector3 torque)
        {
            relativeTorque += torque;
        }

        /// <summary>One fixed step: forces in local space change the velocities, which move the body.</summary>
        internal void Integrate(float dt)
        {
            // No gravity or drag is applied here, unlike Unity, where a Rigidbody falls under
            // gravity by default and angular drag slows its spin.
            velocity += transform.rotation * relativeForce / mass * dt;
            angularVelocity += transform.rotation * relativeTorque / mass * dt;
            relativeForce = Vector3.zero;
            relativeTorque = Vector3.zero;
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
            {
                transform.rotation = Quaternion.Euler(angularVelocity * dt * Mathf.Rad2Deg) * transform.rotation;
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    /// <summary>Moves freely above the ground plane y = 0 and stands on it.</summary>
    public class CharacterController : Component
    {
        public bool isGrounded { get; private set; }

        public void Move(Vector3 motion)
        {
            Vector3 next = transform.position + motion;
            isGrounded = next.y <= 0f;
            if (isGrounded)
            {
                next.y = 0f;
            }
            transform.position = next;
        }
    }

    public class Animation : Behaviour
    {
        private string playing;

        public void CrossFade(string animation)
        {
            playing = animation;
        }

        public bool IsPlaying(string animation)
        {
            // Stays true until another CrossFade, even after the clip would have ended; Unity
            // reports false once a non-looping clip stops.
            return playing == animation;
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip()
        {
        }

        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            // Here isPlaying stays true until Stop or Pause, even with no clip; in Unity it turns
            // false when the clip ends or when there is no clip.
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Debug.Log("PlayClipAtPoint: " + (clip == null ? "none" : clip.name) + " at " + position);
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Texture : Object
    {
        public Texture()
        {
        }

        public Texture(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
        public Sprite()
        {
        }

        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public Color GetColor(string name)
        {
            Color value;
            return colors.TryGetValue(name, out value) ? value : Color.clear;
        }
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;

        void Update()
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
    }
}
