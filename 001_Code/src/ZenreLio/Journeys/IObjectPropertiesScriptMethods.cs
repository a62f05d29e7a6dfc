/*
 * Declares script-facing methods that fetch an object by technical name and instance id (default
 * 0), read and write properties as Access.Base.Variable values, print, and exchange clone
 * information for a JourneyPoint.
 */
using System;
using System.Security;


namespace ZenreLio.Journeys
{
    public interface IObjectPropertiesScriptMethods
    {
        string getObj(string aTechnicalName, uint aInstanceId = 0);

        void setProp(Object aTarget, string aProperty, Access.Base.Variable aValue);

        Access.Base.Variable getProp(Object aTarget, string aProperty);

        void print(Access.Base.Variable[] aParams);
        void SendCloneInformationToAccess(JourneyPoint aJourneyPoint);
        void UpdateCloneInformationFromAccess(JourneyPoint aJourneyPoint);
        void Setup();
        Object ValueFromAccessVariableName(string aName);
    }
}
