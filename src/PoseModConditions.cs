/*
 * Boolean tests for a cutscene or pose script to evaluate, each marked with a description: whether
 * an object exists or is active, key state, distances, PlayerPrefs comparisons and number
 * comparisons. Most are static and stand alone. The edit-object variants are instance methods
 * because they read EditObj through ThisCutscene, so that field must be assigned before they run.
 */
using System;
using UnityEngine;

namespace garnero
{
    public class PoseModConditions : MonoBehaviour
    {
        /// <summary>
        /// Read only by the edit-object checks; if it is left unassigned they throw a
        /// NullReferenceException.
        /// </summary>
        public PoseModCommands ThisCutscene;

        /// <summary>
        /// Returns its argument unchanged, the same as istrue but without a description attribute.
        /// </summary>
        public static bool _test(bool value)
        {
            return value;
        }

        [ConditionDescription("Checks if an object exists")]
        public static bool exists(GameObject obj)
        {
            return obj != null;
        }

        [ConditionDescription("Checks if an object is active")]
        public static bool active(GameObject obj)
        {
            // activeSelf reads only the object's own flag, so this is true even when a parent is
            // inactive; a null obj throws, unlike exists.
            return obj.activeSelf;
        }

        [ConditionDescription("Checks if a key is being pressed")]
        public static bool key(string value)
        {
            // Takes a key name string; Unity throws for a name it does not recognise.
            return Input.GetKey(value);
        }

        [ConditionDescription("Checks if an object in near a point")]
        public static bool objectnearpoint(GameObject obj, Vector3 location, float distance)
        {
            // The comparison is strict: with distance 2, an object exactly 2 units away gives
            // false.
            return Vector3.Distance(obj.transform.position, location) < distance;
        }

        [ConditionDescription("Checks if an object in near another object")]
        public static bool objectnearotherobject(GameObject obj1, GameObject obj2, float distance)
        {
            return Vector3.Distance(obj1.transform.position, obj2.transform.position) < distance;
        }

        [ConditionDescription("Checks if the edit object in near a point")]
        public bool editobjectnearpoint(float x, float y, float z, float distance)
        {
            // Packs the coordinates into a Vector3 and delegates, so both overloads give the same
            // result.
            return editobjectnearpoint(new Vector3(x, y, z), distance);
        }

        [ConditionDescription("Checks if the edit object in near a point")]
        public bool editobjectnearpoint(Vector3 location, float distance)
        {
            return objectnearpoint(ThisCutscene.EditObj, location, distance);
        }

        [ConditionDescription("Checks if the edit object in near another object")]
        public bool editobjectnearotherobject(GameObject obj, float distance)
        {
            return objectnearotherobject(ThisCutscene.EditObj, obj, distance);
        }

        [ConditionDescription("Checks if a PlayerPref value is equal")]
        public static bool ppint(string name, int value)
        {
            // GetInt returns 0 for a key that was never saved, so ppint(name, 0) is also true for
            // a missing key.
            return PlayerPrefs.GetInt(name) == value;
        }

        [ConditionDescription("Checks if a PlayerPref value is equal")]
        public static bool ppfloat(string name, float value)
        {
            return PlayerPrefs.GetFloat(name) == value;
        }

        [ConditionDescription("Checks if a PlayerPref value is equal")]
        public static bool ppstring(string name, string value)
        {
            return PlayerPrefs.GetString(name) == value;
        }

        [ConditionDescription("Checks if a PlayerPref value is not equal")]
        public static bool pint(string name, int value)
        {
            // Each of these three is the negation of its pp counterpart, with the same default for
            // missing keys.
            return PlayerPrefs.GetInt(name) != value;
        }

        [ConditionDescription("Checks if a PlayerPref value is not equal")]
        public static bool pfloat(string name, float value)
        {
            return PlayerPrefs.GetFloat(name) != value;
        }

        [ConditionDescription("Checks if a PlayerPref value is not equal")]
        public static bool pstring(string name, string value)
        {
            return PlayerPrefs.GetString(name) != value;
        }

        [ConditionDescription("Checks if two numbers are equal")]
        public static bool equal(float value1, float value2)
        {
            // Float equality is exact, so results of arithmetic that differ only by rounding
            // compare unequal.
            return value1 == value2;
        }

        [ConditionDescription("Checks if two numbers are diferent")]
        public static bool notequal(float value1, float value2)
        {
            return value1 != value2;
        }

        [ConditionDescription("Checks if a number is larger than another")]
        public static bool larger(float value1, float value2)
        {
            // Strict: larger(3, 3) is false.
            return value1 > value2;
        }

        [ConditionDescription("Checks if a bool is TRUE")]
        public static bool istrue(bool value)
        {
            return value;
        }

        public sealed class ConditionDescriptionAttribute : Attribute
        {
            /// <summary>
            /// The description argument is discarded; the attribute keeps no field or property for
            /// it.
            /// </summary>
            public ConditionDescriptionAttribute(string description)
            {
            }
        }
    }
}
