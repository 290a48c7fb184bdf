namespace SqlAdapter
{
    /// <summary>
    /// Request to create a character: its name, portrait (1..22) and start class (0..6).
    /// </summary>
    public class CreateCharacter
    {
        public string CharacterName;
        public int AvatarId;
        public int StartClass;
    }
}
