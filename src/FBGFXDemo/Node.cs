namespace FBGFXDemo
{
    /// <summary>
    /// One step of a conversation: the reply that leads to it (key), the friend's response and
    /// the up to three replies that follow it.
    /// </summary>
    class Node
    {
        #region Data
        public Node left, middle, right;
        public string key, response;

        /// <summary>
        /// The reply is hidden until personRequired's level reaches requiredLevel.
        /// </summary>
        public Person personRequired;
        public int requiredLevel;

        /// <summary>
        /// Added to the friend's level when the reply is picked.
        /// </summary>
        public int repIncrease;
        #endregion

        public Node(string key, string response)
        {
            this.key = key;
            this.response = response;
        }

        /// <summary>
        /// hides this reply until the person's level reaches the given level
        /// </summary>
        /// <param name="person">person whose level counts</param>
        /// <param name="level">level needed</param>
        public void setRequirment(Person person, int level)
        {
            personRequired = person;
            requiredLevel = level;
        }

        /// <summary>
        /// gets the replies that follow this node
        /// </summary>
        /// <returns>left, middle and right, null where there is none</returns>
        public Node[] getChildResponseAsNode()
        {
            return new Node[] { left, middle, right };
        }
    }
}
