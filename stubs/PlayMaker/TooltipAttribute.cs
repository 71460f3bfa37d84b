// Stand-in for PlayMaker (HutongGames.PlayMaker): the editor's help text for an action or one of
// its fields.
using System;

namespace HutongGames.PlayMaker
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
