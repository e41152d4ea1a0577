using System.Collections;

/// Takes the commands that an anim's tracks send: "s" starts an animation, "q" passes a command on.
public interface IAnimCommandReceiver
{
    IEnumerator StartAnimation(string name);
    IEnumerator ReceiveCommand(string command);
}
