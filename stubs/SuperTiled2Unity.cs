// Replacement for SuperTiled2Unity's runtime components, not its code: what Tiled's custom properties
// become on an imported object.
using System.Collections.Generic;
using UnityEngine;

namespace SuperTiled2Unity
{
    // ########################################################################
    public class CustomProperty
    {
        public string m_Name;
        public string m_Value;
    }

    // ########################################################################
    public class SuperCustomProperties : MonoBehaviour
    {
        public List<CustomProperty> m_Properties = new List<CustomProperty>();
    }
}
