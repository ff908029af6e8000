namespace FBGFXDemo
{
    /// <summary>
    /// A conversation tree, from its start node.
    /// </summary>
    class Tree
    {
        public Node start;

        public Tree(string key, string response)
        {
            start = new Node(key, response);
        }
    }
}
