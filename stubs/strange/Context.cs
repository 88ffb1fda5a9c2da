// Stand-in for StrangeIoC (strange.extensions.context, strange.extensions.mediation): a context with its injection
// binder, the ContextView that holds it, and the View that registers with its context in Awake (the first context
// when no ContextView is above it), so that its [Inject] members are set before it goes on.
using UnityEngine;
using strange.extensions.injector.impl;

namespace strange.extensions.context.impl
{
    public class Context
    {
        public static Context firstContext;

        public Context(MonoBehaviour view)
        {
            contextView = view;
            injectionBinder = new InjectionBinder();
            if (firstContext == null || firstContext.contextView == null)
            {
                firstContext = this;
            }
        }

        public MonoBehaviour contextView { get; private set; }

        public InjectionBinder injectionBinder { get; private set; }

        // Binds what the context provides; called once by Start.
        protected virtual void mapBindings()
        {
        }

        public Context Start()
        {
            mapBindings();
            return this;
        }

        public void AddView(strange.extensions.mediation.impl.View view)
        {
            injectionBinder.Inject(view);
        }
    }

    public class ContextView : MonoBehaviour
    {
        public Context context { get; set; }
    }
}

namespace strange.extensions.mediation.impl
{
    using strange.extensions.context.impl;

    public class View : MonoBehaviour
    {
        public bool registeredWithContext { get; private set; }

        protected Context context { get; private set; }

        protected virtual void Awake()
        {
            context = FindContext();
            if (context == null)
            {
                Debug.LogError("A view couldn't find a context: " + name);
                return;
            }
            context.AddView(this);
            registeredWithContext = true;
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        private Context FindContext()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                ContextView holder = t.GetComponent<ContextView>();
                if (holder != null && holder.context != null)
                {
                    return holder.context;
                }
            }
            return Context.firstContext;
        }
    }
}
