/*
 * A process-wide registry that maps names to default value objects. It is reached only through two
 * static methods backed by one lazily created instance. Setting a name again replaces the earlier
 * object. Getting an unknown name returns null, so callers cannot tell a missing entry from one
 * stored as null.
 */
using System.Collections.Generic;

namespace Soulcraft.Engine
{
    public class GameplayValues
    {
        private Dictionary<string, object> defaultObjects;
        private static GameplayValues internalInstance;
        private static GameplayValues instance
        {
            get 
            {
                if (GameplayValues.internalInstance == null)
                {
                    GameplayValues.internalInstance = new GameplayValues();
                }
                return GameplayValues.internalInstance; 
            }
        }

        private GameplayValues()
        {
            this.defaultObjects = new Dictionary<string, object>();
        }
        public static object GetDefaultValueObject(string name) 
        {
            object result;
            // Dictionary lookups throw on a null name, so both accessors need a non-null key.
            if (GameplayValues.instance.defaultObjects.TryGetValue(name, out result) == true)
            {
                return result;
            }
            return null;
        }

        public static void SetDefaultValueObject(string name, object defaultValueObject) 
        {
            GameplayValues.instance.defaultObjects[name] = defaultValueObject;
        }
    }
}
