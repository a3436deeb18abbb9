/*
 * Exercises PublicTest. Awake runs before Start, and SetName stores only the value Awake passes,
 * so the later call in Start leaves testName unchanged.
 */
using UnityEngine;

namespace WelbeVel.Voorbeeld
{ 
    public class TestNamespace : MonoBehaviour
    {
        PublicTest test = new PublicTest();
        void Start()
        {
            test.SetName("Jordan");
        }
        void Awake()
        {
            test.SetName("NietJordan");
        }
    }

    public class PublicTest
    {
        string testName;

        public void SetName(string name)
        {
            // Any other name returns early and leaves testName as it was.
            if (name != "NietJordan")
            {
                return;
            }
            testName = name;
        }

        public string GetName()
        {
            return testName;
        }
    }
}
