namespace CommLibrary
{
    /// <summary>
    /// What the link is doing and how many acknowledgements are still awaited.
    /// </summary>
    public class CommunicateStatus
    {
        public enum CommuteFlag
        {
            enumWorking = 0,
            enumCompute = 9,
            enumloadCurrentScene = 11,
            enumCardControl = 99
        }

        public int commuteStatus;
        public int responseAckCounter;
    }
}
