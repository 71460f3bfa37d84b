/*
 * Plain model with a settable text and Id, used through the MVC IModel contract.
 */
using Newtonsoft.Json;
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using UnityEngine.UI;

namespace zaltanix.game {
  public class LevelData : IModel
    {
        public string text;
        public string Id {get; set;}

        public LevelData()
        {
        }
    }
}
