/*
 * Holds the element and attribute name strings for scratchpad markup. The attributes cover
 * document metadata, speaking character identifiers and selection bounds. The tags cover content,
 * text, headlines and dialogue parts.
 */
namespace ZenreLio.Notes.Tools
{
    public static class ScratchMlAttributes
    {
        /// <summary>
        /// The attribute strings drop the member name prefix, so ScratchpadDocumentVersion is
        /// written as just Version.
        /// </summary>
        public const string ScratchpadDocumentVersion = "Version";

        public const string ScratchpadDocumentCreatorTool = "CreatorTool";

        public const string ScratchpadDocumentCreatorVersion = "CreatorVersion";

        public const string ScratchpadDocumentCreatedOn = "CreatedOn";

        public const string SpeakingCharacterEntityGuid = "EntityGuid";

        public const string SpeakingCharacterEntityId = "EntityId";
        
        public const string SelectionStart = "Start";

        public const string SelectionEnd = "End";
    }

    public static class ScratchMlTags
    {
        public const string ScratchpadDocument = "ScratchpadDocument";

        public const string Content = "Content";

        public const string TextContent = "TextContent";

        public const string Selection = "Selection";

        public const string DefaultText = "DefaultText";

        /// <summary>
        /// Headline1 maps to the short tag name H1 rather than to its member name.
        /// </summary>
        public const string Headline1 = "H1";

        public const string SpeakingCharacter = "SpeakingCharacter";

        public const string StageDirection = "StageDirection";

        public const string SpokenText = "SpokenText";
    }
}
