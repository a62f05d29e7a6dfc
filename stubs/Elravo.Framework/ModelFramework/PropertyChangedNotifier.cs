// Replacement of the maker's framework, written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using ZalreZo.Manifests;

namespace Elravo.ModelFramework
{
    /// <summary>Raises PropertyChanging/PropertyChanged; base of all models.</summary>
    public class PropertyChangedNotifier : INotifyPropertyChanged, INotifyPropertyChanging
    {
        [Flags]
        public enum IgnoreRaiseCategories
        {
            None = 0,
            ModelChangeHistoryTracking = 1,
            EditorTreeRendering = 2,
            EditorRulerOrEdit = 4
        }

        [ThreadStatic]
        private static List<IgnoreRaiseCategories> sIgnoreStack;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>OR of the categories pushed on this thread.</summary>
        public static IgnoreRaiseCategories CurrentIgnoreRaiseCategories
        {
            get
            {
                IgnoreRaiseCategories vResult = IgnoreRaiseCategories.None;
                if (sIgnoreStack != null)
                {
                    foreach (IgnoreRaiseCategories vCategory in sIgnoreStack)
                    {
                        vResult |= vCategory;
                    }
                }
                return vResult;
            }
        }

        public static void PushIgnoreRaiseCategories(IgnoreRaiseCategories aCategories)
        {
            (sIgnoreStack ?? (sIgnoreStack = new List<IgnoreRaiseCategories>())).Add(aCategories);
        }

        public static void PopIgnoreRaiseCategories()
        {
            if (sIgnoreStack != null && sIgnoreStack.Count > 0)
            {
                sIgnoreStack.RemoveAt(sIgnoreStack.Count - 1);
            }
        }

        /// <summary>True when the current thread is not the UI dispatcher thread.</summary>
        public static bool ForcedSafeRaising
        {
            get { return !ApplicationManifest.GetUiDispatcher().CheckAccess(); }
        }

        protected void RaisePropertyChanged(string aPropertyName, bool installUnloadedModelProxy = false)
        {
            DoRaisePropertyChanged(aPropertyName);
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> aProperty)
        {
            DoRaisePropertyChanged(GetPropertyName(aProperty));
        }

        internal virtual void DoRaisePropertyChanged(string aPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aPropertyName));
        }

        internal virtual void DoRaisePropertyChanging(string aPropertyName)
        {
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(aPropertyName));
        }

        /// <summary>Drops all listeners (disposal).</summary>
        internal void ClearHandlers()
        {
            PropertyChanged = null;
            PropertyChanging = null;
        }

        internal static string GetPropertyName(LambdaExpression aProperty)
        {
            Expression vBody = aProperty.Body is UnaryExpression vUnary ? vUnary.Operand : aProperty.Body;
            return ((MemberExpression)vBody).Member.Name;
        }
    }
}
