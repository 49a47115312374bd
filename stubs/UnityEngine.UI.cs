// Stand-in for Unity's UI components: each holds what the game's scripts read and write, and the
// host shows it.
namespace UnityEngine.UI
{
    public class Text : Component {

        public string text;
    }

    public class InputField : Component {

        public string text;
    }

    public class Button : Component {

        public bool interactable = true;
    }
}
