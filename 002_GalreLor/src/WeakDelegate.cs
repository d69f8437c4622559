using System;
using System.Reflection;

namespace GalreLor
{
    /// <summary>
    /// Holds a delegate without keeping its target object alive: Target gives the delegate back
    /// while that object lives (always for a static method), and null once it has been collected.
    /// </summary>
    internal class WeakDelegate
    {
        private Type delegateType;
        private MethodInfo method;
        private WeakReference target;

        public WeakDelegate(Delegate callback)
        {
            this.delegateType = callback.GetType();
            this.method = callback.Method;
            if (callback.Target != null)
            {
                this.target = new WeakReference(callback.Target);
            }
        }

        public Delegate Target
        {
            get
            {
                if (this.target == null)
                {
                    return Delegate.CreateDelegate(this.delegateType, this.method);
                }

                object obj = this.target.Target;
                if (obj == null)
                {
                    return null;
                }
                return Delegate.CreateDelegate(this.delegateType, obj, this.method);
            }
        }
    }
}
