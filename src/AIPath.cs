using UnityEngine;
using System.Collections;

/// <summary>
/// One path that the AI cars follow: the nodes it is built from, in order.
/// </summary>
public class AIPath : MonoBehaviour
{
    public ArrayList nodes = new ArrayList();

    public void BuildAIPath(ArrayList sources)
    {
        nodes = new ArrayList(sources);
    }
}
