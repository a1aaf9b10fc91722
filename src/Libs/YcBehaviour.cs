using System;
using System.Collections.Generic;
using System.Reflection;
using Libs.Unity.Attributes;
using UnityEngine;

namespace Libs
{
    /// <summary>
    /// Base of the game's managers. Awake fills every [MonoBean] field with the scene's object of
    /// the field's type. Invoke queues an action, from any thread, for the next LateUpdate.
    /// </summary>
    public class YcBehaviour : MonoBehaviour
    {
        private readonly Queue<Action> _queue = new Queue<Action>();

        protected virtual void Awake()
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(flags))
                {
                    if (field.IsDefined(typeof(MonoBean), false))
                        field.SetValue(this, FindObjectOfType(field.FieldType));
                }
            }
        }

        public void Invoke(Action action)
        {
            lock (_queue)
                _queue.Enqueue(action);
        }

        protected virtual void LateUpdate()
        {
            Action[] actions;
            lock (_queue)
            {
                actions = _queue.ToArray();
                _queue.Clear();
            }
            foreach (var action in actions)
                action();
        }
    }
}
