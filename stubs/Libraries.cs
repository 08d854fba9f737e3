// Stand-ins for the outside libraries the scripts call, written from their callers in src/:
// MasterAudio (audio, plain: keeps the names played), ProCamera2D (camera rig, plain),
// UniBulletHell (plain: logs that a shot routine started), SerializableDictionaryPro (working),
// SerializableCallback (working) and Behavior Designer (behaviour-tree host, plain).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        /// <summary>Every non-empty sound name played, in order; the host reads and clears it.</summary>
        public static readonly List<string> Played = new List<string>();

        [AttributeUsage(AttributeTargets.Field)]
        public sealed class SoundGroupAttribute : Attribute { }

        public static void PlaySound(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0)
        {
            if (!string.IsNullOrEmpty(sType)) Played.Add(sType);
        }

        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0, float useStartTime = 0)
        {
            PlaySound(sType);
            return !string.IsNullOrEmpty(sType);
        }
    }
}

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>Sits on the camera's object; while enabled, LateUpdate centres it on its live targets.</summary>
    public class ProCamera2D : MonoBehaviour
    {
        readonly List<Transform> targets = new List<Transform>();

        public void MoveCameraInstantlyToPosition(Vector2 position) =>
            transform.position = new Vector3(position.x, position.y, transform.position.z);

        public void AddCameraTarget(Transform target, float targetInfluenceH = 1, float targetInfluenceV = 1) => targets.Add(target);

        void LateUpdate()
        {
            var live = targets.Where(t => t != null).ToList();
            if (live.Count == 0) return;
            MoveCameraInstantlyToPosition(new Vector2(live.Average(t => t.position.x), live.Average(t => t.position.y)));
        }
    }
}

namespace RotaryHeart.Lib.SerializableDictionaryPro
{
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary() { }
        /// <summary>The flags only set up the editor's window; they are ignored.</summary>
        public SerializableDictionary(bool isDoubleClickWindow, bool isEnableToChangeListWhenPlaying,
            bool isEnableGroupDictionaryEditor, bool isEnableChangeHorizontalShortcutsBar) { }
    }
}

namespace Siccity.Callback
{
    /// <summary>A call set as the inspector would: a public method of target, with its arguments.</summary>
    [Serializable]
    public class SerializableCallbackBase
    {
        public UnityEngine.Object target;
        public string methodName;
        public object[] arguments;

        protected object InvokeTarget()
        {
            if (target == null) return null;
            int count = arguments?.Length ?? 0;
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                .First(m => m.Name == methodName && m.GetParameters().Length == count);
            var args = method.GetParameters().Select((p, i) => UnityEngine.Events.PersistentCall.Argument(arguments[i], p.ParameterType)).ToArray();
            return method.Invoke(target, args);
        }
    }
}

namespace Siccity.SerializableCallback
{
    [Serializable]
    public class SerializableCallback<TReturn> : Siccity.Callback.SerializableCallbackBase
    {
        public TReturn Invoke() => (TReturn)(InvokeTarget() ?? default(TReturn));
    }
}

namespace BehaviorDesigner.Runtime
{
    [Serializable]
    public class SharedString
    {
        public string Value;
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Inactive, Failure, Success, Running }

    /// <summary>The host sets gameObject, calls OnStart, then OnUpdate each frame, as a tree would.</summary>
    public abstract class Task
    {
        public GameObject gameObject;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() => TaskStatus.Success;
    }

    public abstract class Action : Task { }
}

public class UbhShotCtrl : MonoBehaviour
{
    public void StartShotRoutine(float startDelay = 0) => Debug.Log($"{name}: shot routine started");
}

public class UbhNwayShot : MonoBehaviour
{
    public float m_centerAngle, m_accelerationTurn;
}

public class UbhWavingNwayShot : MonoBehaviour
{
    public float m_centerAngle, m_accelerationTurn;
}

/// <summary>Made on first use; the plain shot routines pool no bullets.</summary>
public class UbhObjectPool
{
    static UbhObjectPool pool;
    public static UbhObjectPool instance => pool ??= new UbhObjectPool();
    public void ReleaseAllBullet() { }
}
