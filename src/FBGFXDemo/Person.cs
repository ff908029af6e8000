using System.IO;
using Newtonsoft.Json;

namespace FBGFXDemo
{
    /// <summary>
    /// A friend to chat with: a name, a reputation level and a conversation tree.
    /// </summary>
    class Person
    {
        #region Data
        public string name;
        public int level;

        /// <summary>
        /// The node the conversation is at now, one of responceTree's nodes.
        /// </summary>
        public Node curNode;
        public Tree responceTree;
        #endregion

        /// <summary>
        /// loads the people from a JSON array of objects with a name and a level
        /// </summary>
        /// <param name="path">path of the JSON file</param>
        /// <returns>the people in the file's order</returns>
        public static Person[] loadFromConfig(string path)
        {
            return JsonConvert.DeserializeObject<Person[]>(File.ReadAllText(path));
        }
    }
}
