/*
 * Reads the Texts/GenInfoTexts_jp text asset into lines once when constructed and returns single
 * lines by index, with escaped line breaks expanded.
 */
using UnityEngine;

namespace Quarotor.Common.Resource {
    public class GeneralText {

        private string[] genInfoStrings;

        public GeneralText() {
            TextAsset textAsset = Resources.Load<TextAsset>("Texts/GenInfoTexts_jp");
            genInfoStrings = textAsset.text.Split('\n');
            UnityEngine.Resources.UnloadAsset(textAsset);
            textAsset = null;
        }

        public string GetStringLine(int index) {
            if ( genInfoStrings == null ) {
                return string.Empty;
            }
            // An index outside the split array throws IndexOutOfRangeException.
            string tmp = genInfoStrings[index];
            tmp = tmp.Replace("\\n", "\n");
            return tmp;
        }
    }
}
