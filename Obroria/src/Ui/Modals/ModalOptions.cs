using System;
using System.Threading.Tasks;

namespace Obroria.Ui.Modals
{
    /// <summary>
    /// What a multi-option modal shows. Tokens are string ids (or text already translated).
    /// WillCompleteHandler receives the chosen button index (null for the close X) and returns
    /// the index the modal completes with.
    /// </summary>
    public class ModalOptions
    {
        public string ModalKey { get; set; }

        public string TitleToken { get; set; }

        public string BodyToken { get; set; }

        public string[] OptionsTokens { get; set; } = new string[0];

        public string ModalIcon { get; set; }

        public bool ShowXToClose { get; set; } = true;

        public bool AlignBodyStart { get; set; }

        public bool FullPageModal { get; set; } = true;

        public bool BackButtonDisabled { get; set; }

        public Func<int?, Task<int?>> WillCompleteHandler { get; set; }
    }
}
