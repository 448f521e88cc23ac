/*
 * Holds one prompt with its actor, label and group, set once by the constructor but still writable
 * afterwards.
 */
namespace VelriLia.Common
{
    public class PromptTemp
    {
        public string Actor { get ; set ; }
        public string Prompt { get ; set ; }
        public string Label { get ; set ; }
        public string PromptGroup { get; set; }
        public PromptTemp(string actor, string prompt, string label, string promptGroup)
        {
            Actor = actor;
            Prompt = prompt;
            Label = label;
            PromptGroup = promptGroup;
        }

        public override string ToString()
        {
            // Gives a one-line text of all four fields; a null field shows as empty text.
            return $"Actor: {Actor}, Prompt: {Prompt}, Label: {Label}, PromptGroup: {PromptGroup}";
        }
    }
}
