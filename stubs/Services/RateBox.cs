// Stand-in for PaperPlaneTools.RateBox (the "rate this app" prompt): Show logs one line and counts the prompts.
using UnityEngine;

namespace PaperPlaneTools
{
    public class RateBox
    {
        static RateBox instance;
        public static RateBox Instance => instance ??= new RateBox();

        // Stand-in: how many times the prompt was shown.
        public int ShowCount { get; private set; }

        public void Show()
        {
            ShowCount++;
            Debug.Log("Rate box shown");
        }
    }
}
