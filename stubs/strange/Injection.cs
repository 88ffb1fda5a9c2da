// Stand-in for StrangeIoC (strange.extensions.injector): the global [Inject] attribute and an injection binder that
// binds types to singletons, values or new instances (by name where one is given) and fills [Inject] properties.
using System;
using System.Collections.Generic;
using System.Reflection;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
    public Inject()
    {
    }

    public Inject(object name)
    {
        this.name = name;
    }

    public object name { get; private set; }
}

namespace strange.extensions.injector.impl
{
    public class InjectionException : Exception
    {
        public InjectionException(string message) : base(message)
        {
        }
    }

    public class InjectionBinding
    {
        internal Type m_Key;
        internal object m_Name;
        internal Type m_Concrete;
        internal object m_Value;
        internal bool m_Singleton;

        public InjectionBinding To<T>()
        {
            m_Concrete = typeof(T);
            return this;
        }

        public InjectionBinding ToValue(object value)
        {
            m_Value = value;
            m_Singleton = true;
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            m_Singleton = true;
            return this;
        }

        public InjectionBinding ToName(object name)
        {
            m_Name = name;
            return this;
        }
    }

    public class InjectionBinder
    {
        private readonly List<InjectionBinding> m_Bindings = new List<InjectionBinding>();

        public InjectionBinding Bind<T>()
        {
            return Bind(typeof(T));
        }

        public InjectionBinding Bind(Type key)
        {
            InjectionBinding binding = new InjectionBinding { m_Key = key, m_Concrete = key };
            m_Bindings.Add(binding);
            return binding;
        }

        public void Unbind<T>(object name = null)
        {
            m_Bindings.RemoveAll(b => b.m_Key == typeof(T) && Equals(b.m_Name, name));
        }

        public InjectionBinding GetBinding(Type key, object name = null)
        {
            return m_Bindings.FindLast(b => b.m_Key == key && Equals(b.m_Name, name));
        }

        public T GetInstance<T>(object name = null)
        {
            return (T)GetInstance(typeof(T), name);
        }

        public object GetInstance(Type key, object name = null)
        {
            InjectionBinding binding = GetBinding(key, name);
            if (binding == null)
            {
                throw new InjectionException("No binding for " + key.Name + (name == null ? "" : " named " + name));
            }
            if (binding.m_Value != null)
            {
                return binding.m_Value;
            }
            // Only a parameterless constructor is used here, where StrangeIoC also injects
            // constructor parameters.
            object instance = Activator.CreateInstance(binding.m_Concrete, true);
            if (binding.m_Singleton)
            {
                binding.m_Value = instance;
            }
            Inject(instance);
            return instance;
        }

        // Fills every [Inject] property and field of the object from its bindings.
        public void Inject(object target)
        {
            // No [PostConstruct] method is called after the filling, as StrangeIoC calls them.
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MemberInfo member in t.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Inject attribute = member.GetCustomAttribute<Inject>(true);
                    if (attribute == null)
                    {
                        continue;
                    }
                    if (member is PropertyInfo property)
                    {
                        property.SetValue(target, GetInstance(property.PropertyType, attribute.name));
                    }
                    else if (member is FieldInfo field)
                    {
                        field.SetValue(target, GetInstance(field.FieldType, attribute.name));
                    }
                }
            }
        }
    }
}
