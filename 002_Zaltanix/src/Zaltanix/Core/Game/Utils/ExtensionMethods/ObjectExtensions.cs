namespace Zaltanix.Core.Game.Utils.ExtensionMethods
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True for null, and for a Unity object that has been destroyed.
        /// </summary>
        public static bool IsNull(this object value)
        {
            var unityObject = value as UnityEngine.Object;
            return unityObject is null ? value == null : unityObject == null;
        }
    }
}
