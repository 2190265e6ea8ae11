/*
 * Label for one scene in the rank level list. Init sets the text and the scene index.
 * ShowSceneRank sets the Checkpoint of both network objects to that index and posts them. ToWhite
 * and ToBlack recolor the label to show whether it is selected, and ToWhite also plays the
 * "SceneSwitch" sound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dalrero.RollingPharaoh
{
    public class RankLevelItem : MonoBehaviour
    {
        [SerializeField]
        private int sceneIndex;

        private Text text;

        public int SceneIndex
        {
            get { return sceneIndex; }
        }

        private void Awake()
        {
            text = GetComponent<Text>();
        }

        public void Init(string sceneName, int p_sceneIndex)
        {
            // Init can run before Awake when the prefab is instantiated inactive, so the Text
            // component is fetched here if it is still missing.
            if (text == null)
                text = GetComponent<Text>();

            text.text = sceneName;
            this.sceneIndex = p_sceneIndex;
        }

        public void ShowSceneRank(Albevo.Net.SceneTopNB sceneTopNB, Albevo.Net.SceneRankNB sceneRankNB)
        {
            sceneTopNB.Checkpoint = sceneIndex;
            sceneTopNB.Post();
            sceneRankNB.Checkpoint = sceneIndex;
            sceneRankNB.Post();
        }

        public void ToWhite()
        {
            AudioData.playAudio("SceneSwitch");
            text.color = Color.white;
        }

        public void ToBlack()
        {
            text.color = Color.black;
        }
    }
}
