/*
 * ElravoShadowState raises SimulationManager.sCurrentShadowState once on creation and once on
 * disposal, holding a ScriptStateRegion in between; ObjectPropertyCache only exposes a
 * per-instance dictionary of overwritten values by key.
 */
using System;
using System.Collections.Generic;
using Access.Expresso;

namespace ZenreLio.Journeys
{
	public sealed class ElravoShadowState : IDisposable
	{
		public ElravoShadowState()
		{
			SimulationManager.sCurrentShadowState++;
			mRegion = new ScriptStateRegion();
		}

		public void Dispose()
		{
			mRegion.Dispose();
			mRegion = null;
			// Raising the counter at both ends gives it a new value when the scope opens and again
			// when it closes.
			SimulationManager.sCurrentShadowState++;
		}
		
		private ScriptStateRegion mRegion;
	}

	public class ObjectPropertyCache
	{
		public Dictionary<string, object> OverwrittenValues
		{
			get { return mOverwrittenValues; }
		}

		private Dictionary<string, object> mOverwrittenValues = new Dictionary<string, object>();
	}
}
