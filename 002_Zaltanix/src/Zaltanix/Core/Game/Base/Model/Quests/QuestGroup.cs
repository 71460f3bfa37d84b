using System.Collections.Generic;
using Zenject;

namespace Zaltanix.Core.Game.Base.Model.Quests
{
    /// <summary>
    /// A group of the player's quests. Its quests, by id, are filled when the quest groups'
    /// warehouse resolves its references.
    /// </summary>
    public class QuestGroup
    {
        public QuestGroup(QuestGroupStaticModel template, QuestGroupDynamicModel data)
        {
            Template = template;
            Data = data;
        }

        public QuestGroupStaticModel Template { get; private set; }
        public QuestGroupDynamicModel Data { get; private set; }
        public Dictionary<string, Quest> Quests { get; } = new Dictionary<string, Quest>();

        public string Id => Data.id;
        public int StartTime => Template.start_date;
        public int EndTime => Template.end_date;
        /// <summary>
        /// When the player started the group.
        /// </summary>
        public int StartedTime => Data.start_date;

        public class Factory : Factory<QuestGroupStaticModel, QuestGroupDynamicModel, QuestGroup>
        {
        }
    }
}
