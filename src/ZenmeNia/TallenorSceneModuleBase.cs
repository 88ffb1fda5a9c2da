namespace ZenmeNia
{
    // A scene's own signals and data, bound into the root context while the scene is played.
    public class TallenorSceneModuleBase
    {
        public void Init()
        {
            InitSignals();
            InitDatas();
        }

        public void Clean()
        {
            CleanSignals();
            CleanDatas();
        }

        protected virtual void InitSignals()
        {
        }

        protected virtual void CleanSignals()
        {
        }

        protected virtual void InitDatas()
        {
        }

        protected virtual void CleanDatas()
        {
        }

        protected void Bind<T>()
        {
            TallenorRoot.Binder.Bind<T>().ToSingleton();
        }

        protected void Unbind<T>()
        {
            TallenorRoot.Binder.Unbind<T>();
        }
    }
}
