using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>
    /// The UI's colours by name, as set on the asset. A name the asset does not hold gives white,
    /// the colour a tinted graphic has untinted.
    /// </summary>
    [CreateAssetMenu(fileName = "ColorLibrary", menuName = "Zaltanix/Color Library")]
    public class ColorLibrary : ScriptableObject
    {
        [Serializable]
        public class AssociatedColor
        {
            public string name;
            public Color color;
        }

        public List<AssociatedColor> colors = new List<AssociatedColor>();

        public Color GetAssociatedColor(string colorName)
        {
            AssociatedColor associated = colors.Find(c => c.name == colorName);
            return associated != null ? associated.color : Color.white;
        }
    }
}
