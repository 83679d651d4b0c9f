// Stand-in for Zenject (not its code): [Inject] fields, private and inherited, filled from instance
// bindings; the container binds itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Only fields take [Inject] here, while Zenject also injects marked properties, methods and
    /// constructors.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InjectAttribute : Attribute { }

    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message) { }
    }

    public class DiContainer
    {
        readonly Dictionary<Type, object> _bindings = new();

        public DiContainer() => _bindings[typeof(DiContainer)] = this;

        public Binder Bind<T>() => new(this, typeof(T));
        public Binder Bind(Type type) => new(this, type);

        public class Binder
        {
            readonly DiContainer _container;
            readonly Type _type;
            internal Binder(DiContainer container, Type type) => (_container, _type) = (container, type);
            /// <summary>
            /// A second binding for a type replaces the first here, whereas Zenject keeps both, and
            /// resolving a single value then fails.
            /// </summary>
            public void FromInstance(object instance) => _container._bindings[_type] = instance;
        }

        public void Inject(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .Where(f => f.GetCustomAttribute<InjectAttribute>() != null))
            {
                if (!_bindings.TryGetValue(f.FieldType, out var value))
                    throw new ZenjectException($"Unable to resolve '{f.FieldType}' for {type.Name}.{f.Name}");
                f.SetValue(target, value);
            }
        }

        /// <summary>Injects every MonoBehaviour on the object and its children.</summary>
        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var c in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(c);
        }

        public T InjectGameObjectForComponent<T>(GameObject gameObject) where T : Component
        {
            InjectGameObject(gameObject);
            return gameObject.GetComponent<T>();
        }
    }

    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] DiContainer _container;
        protected DiContainer Container => _container;
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived> { }
}
