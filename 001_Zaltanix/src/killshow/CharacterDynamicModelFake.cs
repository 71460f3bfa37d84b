/*
 * Builds a character dynamic model from just an id and template id, writing both public fields
 * through reflection by name.
 */
using System.Reflection;
using System;

namespace zaltanix.killshow
{
    public class CharacterDynamicModelFake : CharacterDynamicModel
    {
        public CharacterDynamicModelFake(string id, string templateId)
        {
            Type type = typeof(CharacterDynamicModelFake);
            FieldInfo field = type.GetField("id");
            field.SetValue(this, id);

            field = type.GetField("templateId");
            field.SetValue(this, templateId);
        }
    }
}
