// The start: does the host's part of a scene. It creates the objects that a scene holds, lets the
// popups build their prefab, opens a yes/no popup with a price, presses Right and then OK, and
// prints the popup's texts and the callback that ran.
using System;
using UnityEngine;

class Buyer : MonoBehaviour
{
    void OnYes()
    {
        Console.WriteLine("callback: OnYes");
    }

    void OnNo()
    {
        Console.WriteLine("callback: OnNo");
    }
}

static class Program
{
    static void Main()
    {
        new GameObject("UIManager").AddComponent<UIManager>();
        new GameObject("RRInput").AddComponent<RRInput>();
        new GameObject("UISoundController").AddComponent<UISoundController>();
        new GameObject("AIPathController").AddComponent<AIPathController>();
        PopUpController popups = new GameObject("PopUpController").AddComponent<PopUpController>();
        popups.Initialize();
        Buyer buyer = new GameObject("Buyer").AddComponent<Buyer>();
        Host.RunFrames(1);

        popups.ShowYesNoPopup("NEW CAR", "BUY THIS CAR?", buyer, "OnYes", "OnNo", 12500, true);
        foreach (string path in new[] { "UITextLayer/UITextTitle", "UITextLayer/UITextBody", "UITextLayer/UITextCost", "UITextLayer/UITextPrice", "UIButtonLayer/UILeftBtn/UILabel", "UIButtonLayer/UIRightBtn/UILabel" })
        {
            Console.WriteLine(path + ": " + popups.bu.transform.FindChild("UIRoot/" + path).GetComponent<SpriteText>().Text);
        }
        Host.PressKey(KeyCode.RightArrow);
        Host.RunFrames(1);
        Host.PressKey(KeyCode.Return);
        Host.RunFrames(30);
    }
}
