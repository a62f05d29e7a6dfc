using System;
using System.Windows;

namespace ZenreLio.General.ModelCustomization.Tools
{
    /// <summary>
    /// <see cref="EventArgs"/> object indicating wether a specific trait has been changed and if so what sort of meta data has been actually changed.
    /// </summary>
    public class TraitPropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries which property changed and which kind of metadata it concerns.
        /// </summary>
        public TraitPropertyChangedEventArgs(string aPropertyName, TraitOverrideMetaData.MetaDataTypes aMetaDataType)
        {
            PropertyName = aPropertyName;
            MetaDataType = aMetaDataType;
        }

        public string PropertyName { get; private set; }

        public TraitOverrideMetaData.MetaDataTypes MetaDataType { get; private set; }
    }


    /// <summary>
    /// Static managing class to connect eventhandler to objects.
    /// <para />
    /// Important: DO NOT USE THIS CLASS TO MAINTAIN A TRAITOVERRIDE reference BUT ONLY
    /// TO REGISTER FOR ITS CHANGED-EVENT.
    /// </summary>
    public class TraitPropertyChangedEventManager : WeakEventManager
    {
        #region [Singleton]

        /// <summary>
        /// Refreshed from GetCurrentManager on every access; the instance registered with
        /// SetCurrentManager is the one WeakEventManager dispatches through.
        /// </summary>
        private static TraitPropertyChangedEventManager sManager;


        /// <summary>
        /// Private so instances come only from CurrentManager.
        /// </summary>
        private TraitPropertyChangedEventManager()
        {
        }


        private static TraitPropertyChangedEventManager CurrentManager
        {
            get
            {
                Type type = typeof(TraitPropertyChangedEventManager);
                sManager = GetCurrentManager(type) as TraitPropertyChangedEventManager;
                if (sManager == null)
                {
                    sManager = new TraitPropertyChangedEventManager();
                    SetCurrentManager(type, sManager);
                }

                return sManager;
            }
        }

        #endregion


        /// <summary>
        /// Adds an eventhandler to the eventmanager.
        /// </summary>
        /// <param name="aTrait"> The trait we want to get informed about when it has been changed.</param>
        /// <param name="aListener">Our listening eventhandler.</param>
        public static void AddListener(TraitOverride aTrait, IWeakEventListener aListener)
        {
            // WeakEventManager holds the listener weakly, so the caller must keep it alive or it
            // stops receiving events.
            CurrentManager.ProtectedAddListener(aTrait, aListener);
        }


        /// <summary>
        /// Removes an eventhandler from the eventmanager.
        /// </summary>
        /// <param name="aTrait"></param>
        /// <param name="aListener"></param>
        public static void RemoveListener(TraitOverride aTrait, IWeakEventListener aListener)
        {
            CurrentManager.ProtectedRemoveListener(aTrait, aListener);
        }

 
        /// <summary>
        /// Subscribes to an event with a weak reference.
        /// </summary>
        protected override void StartListening(object aSource)
        {
            // Sources other than TraitOverride are ignored; the public methods only accept
            // TraitOverride.
            var trait = aSource as TraitOverride;
            if (trait != null)
            {
                // The base class calls this when the first listener for a source is added, so each
                // trait is subscribed once.
                trait.TraitPropertyChanged += PrivateTraitPropertyChanged;
            }
        }


        /// <summary>
        /// Removes an existing weak event connection from an object.
        /// </summary>
        protected override void StopListening(object aSource)
        {
            var trait = aSource as TraitOverride;
            if (trait != null)
            {
                // Called when the last listener for a source is removed, or during cleanup of
                // collected entries.
                trait.TraitPropertyChanged -= PrivateTraitPropertyChanged;
            }
        }


        /// <summary>
        /// Eventhandler that handles the invoking of the changed event.
        /// </summary>
        private void PrivateTraitPropertyChanged(object aSender, EventArgs aArgs)
        {
            // Forwards the original args unchanged to every live listener registered for this
            // sender.
            DeliverEvent(aSender, aArgs);
        }
    }
}
