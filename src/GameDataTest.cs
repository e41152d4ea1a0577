/*
 * Exercises the IStorable XML round trip by eye. The constructor serializes a Test instance and
 * logs the XML, reads it back into a fresh Test with InitializeFromXML, then prints the copy, its
 * Sub and each array element, so the two logs can be compared.
 */
using UnityEngine;

public class GameDataTest : MonoBehaviour
{
    public class Sub : IStorable
    {
        public int subA = 0;
        public float subB = 0.0f;

        public void InitializeData(object userdata, int arrayIndex)
        {
        }

        public void Print()
        {
            Debug.Log(StringUtil.BytesToString(this.ToXML()));
        }
    }

    public class Elem : IStorable
    {
        public string name = "name";
        public int data = 123;
        
        public void InitializeData(object userdata, int arrayIndex)
        {
        }
        
        public void Print()
        {
            Debug.Log(StringUtil.BytesToString(this.ToXML()));
        }
    }

    public interface Dict
    {
        string[] Keys { get; }
    }
    
    public class Test : IStorable
    {
        public int a = 123;
        public float b = 123.456f;
        public bool c = true;
        public string d = "Hello there.";
        /// <summary>
        /// The elements are held through the IStorable interface, so the round trip also covers an
        /// array typed by interface rather than by class.
        /// </summary>
        public IStorable[] array = new IStorable[] { new Elem(), new Elem() };
        public Sub sub = new Sub();

        public void Print()
        {
            Debug.Log(StringUtil.BytesToString(this.ToXML()));

            sub.Print();

            foreach(var elem in array) {
                elem.Print();
            }
        }

        public void InitializeData(object userdata, int arrayIndex)
        {
        }
    }

    /// <summary>
    /// The test runs in the constructor, which Unity calls when it creates the component, before
    /// Awake; Start is left empty.
    /// </summary>
    public GameDataTest()
    {
        Test data = new Test();
        var bytes = data.ToXML();
        Debug.Log(StringUtil.BytesToString(bytes));

        var copy = new Test();
        // Starts from a default Test, so only values present in the XML can distinguish the copy
        // from a fresh instance.
        copy.InitializeFromXML(bytes);
        copy.Print();
    }
    
    void Start()
    {
    }
}
