/*
 * Page that hands a fixed HTML string to a web view named EULAWebView, which is declared in its
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obroria.Ui.Test
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestPage : ContentPage
    {
        /// <summary>
        /// Expression-bodied, so each read returns the same literal: a single HTML body of text.
        /// </summary>
        public string EulaContentHtmlString => @"<HTML><BODY>Lorem ipsum dolor amet lomo kitsch sriracha edison bulb chartreuse enamel pin mustache shabby chic photo booth. Woke iceland gentrify butcher hella shaman tofu hell of authentic venmo master cleanse biodiesel listicle heirloom tousled. Asymmetrical palo santo photo booth tote bag enamel pin lo-fi typewriter next level celiac. Bespoke aesthetic iPhone, jean shorts chambray subway tile deep v tbh hella cold-pressed 90's salvia waistcoat. Gentrify fam ramps DIY four dollar toast, pop-up shabby chic. Kombucha cold-pressed fixie humblebrag craft beer.Man bun retro fixie, hashtag hexagon four dollar toast letterpress truffaut waistcoat.Brooklyn live-edge man bun, knausgaard raw denim raclette cred typewriter pok pok shaman forage.Fingerstache synth paleo, pour-over aesthetic deep v truffaut kinfolk chartreuse prism bitters.Small batch tumeric ethical yuccie, chambray put a bird on it shoreditch cliche tofu fingerstache post-ironic etsy neutra readymade tousled.Narwhal migas offal affogato, lo-fi portland neutra bicycle rights tacos fanny pack poutine you probably haven't heard of them try-hard. Brunch mixtape plaid venmo locavore, salvia austin quinoa raw denim leggings unicorn subway tile ugh. Photo booth meh banh mi beard woke slow-carb fingerstache mixtape, umami taiyaki stumptown blog.Fixie 8-bit subway tile affogato photo booth vape pickled semiotics.Leggings pabst church-key listicle cloud bread. Next level tousled enamel pin waistcoat tacos austin quinoa lumbersexual health goth succulents listicle 3 wolf moon chartreuse pinterest. Plaid irony ennui mixtape succulents ugh shabby chic umami.Yr franzen meditation farm-to-table vinyl umami asymmetrical live-edge bitters fam PBR&B selfies tacos af.</BODY></HTML>";
        public TestPage()
        {
            // Must run before the next line, because it creates EULAWebView from the XAML; without
            // it that field is null and the assignment throws.
            InitializeComponent();
            // The string is assigned to Source through WebView's implicit conversion from string.
            EULAWebView.Source = EulaContentHtmlString;
        }
    }
}
