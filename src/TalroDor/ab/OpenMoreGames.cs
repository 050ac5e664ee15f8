/*
 * Opens a fixed external web page in the browser when its click handler is called.
 */
using UnityEngine;

namespace TalroDor.ab
{
    public class OpenMoreGames : MonoBehaviour {

        public void OnClicked () {
            Application.OpenURL ("http://u3d.as/9cs");
        }
    }
}
