/*
 * Animates the mapping edit page's controls. Depending on the selected area, it switches between
 * the add-button grid and an area settings panel, and within that panel between the clean-area
 * buttons (dry/wet), the keep-out buttons (wet-dry/no-wet) and a remove layout slid sideways. Most
 * transitions go through FadeTranslateView, which fades a view while moving it between its resting
 * position and 7 units lower. Views are made visible before they fade in and hidden only after
 * they fade out, so each fade can be seen. _removeLayoutTranslationX is set by
 * RemoveLayout_SizeChanged and read by AnimateButtonGrid, so it stays 0 until the remove layout
 * has a measured width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Obroria.Extensions;
using Obroria.RobotCore.Models.Mapping;
using Obroria.RobotCore.Mqtt.Translators.MappingTranslators;
using Obroria.Ui.Alerts;
using Xamarin.Forms;

namespace Obroria.Ui.ProductControlV2.Products.Mapping
{
    public partial class MappingEditPage : ObroriaContentPage<MappingEditPageViewModel>
    {
        /// <summary>
        /// Durations are in milliseconds, as Xamarin.Forms animation methods expect.
        /// </summary>
        private const uint BUTTON_GROUP_FADE_DURATION = 250;
        private const uint MESSAGE_BANNER_STRETCH_DURATION = 250;
        /// <summary>
        /// Reduced opacity used for the save button and by FadeView to show a control as disabled.
        /// </summary>
        private const double DISABLED_OPACTIY = 0.4;
        /// <summary>
        /// Negative horizontal offset for RemoveLayout, equal to its width plus the grid's column
        /// spacing. It is 0 until the first non-zero size change.
        /// </summary>
        private double _removeLayoutTranslationX;

        private async Task AnimateButtonGrid(List<PolygonStamped> selectedAreas)
        {
            // Selecting several areas leaves the current buttons as they are.
            if(selectedAreas != null && selectedAreas.Count > 1)
            {
                return;
            }
            if (selectedAreas != null && selectedAreas.Count > 0)
            {
                PolygonStamped selectedArea = selectedAreas.First();
                int areaType;
                // The area type number follows "at" in the frame id, e.g. "map_at4" matches "at4",
                // Substring(2) gives "4" and areaType is 4. The frame id must contain "at", since
                // an empty match makes Substring(2) throw. If no digits follow, as in "at",
                // TryParse gets "" and areaType stays 0.
                int.TryParse(Regex.Match(selectedArea.Header.Frame_id, "(at)[0-9^]*").Value.Substring(2), out areaType);
                // The settings panel is already shown, so only the button groups inside it are
                // animated.
                if (AreaSettingsLayout.IsVisible)
                {
                    switch ((MappingTranslator.ROSAreaType)areaType)
                    {
                        case MappingTranslator.ROSAreaType.CleanAreaDry:
                        case MappingTranslator.ROSAreaType.CleanAreaWet:
                        case MappingTranslator.ROSAreaType.CleanAreaBoth:
                            DryModeLayout.IsVisible = true;
                            WetModeLayout.IsVisible = true;
                            // The remove layout is slid back to the origin first, and only then do
                            // the button groups fade.
                            if (RemoveLayout.TranslationX != 0)
                            {
                                await RemoveLayout.TranslateTo(0, 0, BUTTON_GROUP_FADE_DURATION);
                            }
                            await Task.WhenAll(
                                FadeTranslateView(true, DryModeLayout),
                                FadeTranslateView(true, WetModeLayout),
                                FadeTranslateView(false, WetDryModeLayout),
                                FadeTranslateView(false, NoWetModeLayout)
                            );
                            // The outgoing pair is hidden after its fade so it no longer takes
                            // part in layout.
                            WetDryModeLayout.IsVisible = false;
                            NoWetModeLayout.IsVisible = false;
                            break;
                        case MappingTranslator.ROSAreaType.KeepOutDry:
                        case MappingTranslator.ROSAreaType.KeepOutWet:
                        case MappingTranslator.ROSAreaType.KeepOutBoth:
                            WetDryModeLayout.IsVisible = true;
                            NoWetModeLayout.IsVisible = true;
                            if (RemoveLayout.TranslationX != 0)
                            {
                                await RemoveLayout.TranslateTo(0, 0, BUTTON_GROUP_FADE_DURATION);
                            }
                            await Task.WhenAll(
                                FadeTranslateView(false, DryModeLayout),
                                FadeTranslateView(false, WetModeLayout),
                                FadeTranslateView(true, WetDryModeLayout),
                                FadeTranslateView(true, NoWetModeLayout)
                            );
                            DryModeLayout.IsVisible = false;
                            WetModeLayout.IsVisible = false;
                            break;
                        // Virtual walls show no mode buttons. Those buttons fade out first, then
                        // the remove layout slides to its offset.
                        case MappingTranslator.ROSAreaType.VirtualWall:
                            await Task.WhenAll(
                                FadeTranslateView(false, DryModeLayout),
                                FadeTranslateView(false, WetModeLayout),
                                FadeTranslateView(false, WetDryModeLayout),
                                FadeTranslateView(false, NoWetModeLayout)
                            );
                            if (RemoveLayout.TranslationX == 0)
                            {
                                await RemoveLayout.TranslateTo(_removeLayoutTranslationX, 0, BUTTON_GROUP_FADE_DURATION);
                            }
                            WetDryModeLayout.IsVisible = false;
                            NoWetModeLayout.IsVisible = false;
                            DryModeLayout.IsVisible = false;
                            WetModeLayout.IsVisible = false;
                            break;
                        // Clean spots keep whatever the panel currently shows.
                        case MappingTranslator.ROSAreaType.CleanSpot:
                            break;
                    }
                }
                else
                {
                    // The panel is hidden, so its inner layouts are set to their final state at
                    // once, with no animation, before the panel itself fades in.
                    switch ((MappingTranslator.ROSAreaType)areaType)
                    {
                        case MappingTranslator.ROSAreaType.CleanAreaDry:
                        case MappingTranslator.ROSAreaType.CleanAreaWet:
                        case MappingTranslator.ROSAreaType.CleanAreaBoth:

                            WetDryModeLayout.IsVisible = NoWetModeLayout.IsVisible = false;
                            WetDryModeLayout.Opacity = NoWetModeLayout.Opacity = 0;
                            // 7 matches the hidden offset used by FadeTranslateView, so a later
                            // fade-in starts from the same place.
                            WetDryModeLayout.TranslationY = NoWetModeLayout.TranslationY = 7;

                            DryModeLayout.IsVisible = WetModeLayout.IsVisible = true;
                            DryModeLayout.Opacity = WetModeLayout.Opacity = 1;
                            DryModeLayout.TranslationY = WetModeLayout.TranslationY = 0;

                            RemoveLayout.TranslationX = 0;
                            break;
                        case MappingTranslator.ROSAreaType.KeepOutDry:
                        case MappingTranslator.ROSAreaType.KeepOutWet:
                        case MappingTranslator.ROSAreaType.KeepOutBoth:

                            WetDryModeLayout.IsVisible = NoWetModeLayout.IsVisible = true;
                            WetDryModeLayout.Opacity = NoWetModeLayout.Opacity = 1;
                            WetDryModeLayout.TranslationY = NoWetModeLayout.TranslationY = 0;

                            DryModeLayout.IsVisible = WetModeLayout.IsVisible = false;
                            DryModeLayout.Opacity = WetModeLayout.Opacity = 0;
                            DryModeLayout.TranslationY = WetModeLayout.TranslationY = 7;

                            RemoveLayout.TranslationX = 0;
                            break;
                        case MappingTranslator.ROSAreaType.VirtualWall:

                            WetDryModeLayout.IsVisible = NoWetModeLayout.IsVisible = DryModeLayout.IsVisible = WetModeLayout.IsVisible = false;
                            WetDryModeLayout.Opacity = NoWetModeLayout.Opacity = DryModeLayout.Opacity = WetModeLayout.Opacity = 0;
                            WetDryModeLayout.TranslationY = NoWetModeLayout.TranslationY = DryModeLayout.TranslationY = WetModeLayout.TranslationY = 7;
                            RemoveLayout.TranslationX = _removeLayoutTranslationX;

                            break;
                        case MappingTranslator.ROSAreaType.CleanSpot:
                            break;
                    }
                    // The panel must be visible before its fade-in, and the add grid is hidden
                    // only after its fade-out ends.
                    AreaSettingsLayout.IsVisible = true;
                    await Task.WhenAll(
                        FadeTranslateView(false, AddButtonGrid),
                        FadeTranslateView(true, AreaSettingsLayout)
                    );
                    AddButtonGrid.IsVisible = false;
                }
            }
            else
            {
                // A null or empty selection brings back the add-button grid and fades the settings
                // panel out.
                AddButtonGrid.IsVisible = true;
                await Task.WhenAll(
                    FadeTranslateView(true, AddButtonGrid),
                    FadeTranslateView(false, AreaSettingsLayout)
                );
                AreaSettingsLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Checking IsVisible makes repeated calls with an unchanged flag do nothing. While the
        /// message is shown, the save button is dimmed to DISABLED_OPACTIY and restored when it is
        /// hidden.
        /// </summary>
        private async Task AnimateDockOverlapMessage(bool hasDockOverlap)
        {
            if (hasDockOverlap && !DockOverlapMessage.IsVisible)
            {
                DockOverlapMessage.IsVisible = true;
                await Task.WhenAll(
                    DockOverlapMessage.FadeTo(1, 300),
                    DockOverlapMessage.TranslateTo(0, 0, 300),
                    SaveButton.FadeTo(DISABLED_OPACTIY, 300)
                    );
            }
            else if (!hasDockOverlap && DockOverlapMessage.IsVisible)
            {
                // The message fades and slides back to its hidden offset, and is hidden only after
                // that.
                await Task.WhenAll(
                    DockOverlapMessage.FadeTo(0, 300),
                    DockOverlapMessage.TranslateTo(0, DOCK_OVERLAP_MESSAGE_TRANSLATIONY, 300),
                    SaveButton.FadeTo(1, 300)
                    );
                DockOverlapMessage.IsVisible = false;
            }
        }

        /// <summary>
        /// Shows or hides a banner by changing only its height (40 when shown, 0 when hidden) and
        /// keeping its X, Y and width.
        /// </summary>
        private async Task AnimateBanner(MessageBannerData bannerData, StackLayout banner, Label bannerLabel)
        {
            if (!bannerData.IsVisible)
            {
                // This label fade is not awaited, so it runs alongside the height collapse.
                bannerLabel.FadeTo(0, BUTTON_GROUP_FADE_DURATION, Easing.SinInOut);
                await banner.LayoutTo(
                    new Rectangle(banner.Bounds.X,
                        banner.Bounds.Y,
                        banner.Bounds.Width,
                        0),
                    MESSAGE_BANNER_STRETCH_DURATION, Easing.CubicIn
                );
                bannerLabel.IsVisible = false;
                // Padding and background are cleared after the collapse so the empty banner takes
                // no space.
                banner.Padding = new Thickness(0, 0);
                banner.BackgroundColor = Color.Transparent;
            }
            else
            {
                // Padding, colour and label margin are set before the stretch so they are in place
                // while it animates.
                banner.Padding = new Thickness(0, 10);
                banner.BackgroundColor = bannerData.BannerColor;
                bannerLabel.Margin = new Thickness(10, 0);
                bannerLabel.IsVisible = true;
                // WhenAny resumes as soon as either animation completes, and the other keeps
                // running. Both last 250 ms.
                await Task.WhenAny(
                    bannerLabel.FadeTo(1, BUTTON_GROUP_FADE_DURATION, Easing.SinInOut),
                    banner.LayoutTo(
                        new Rectangle(banner.Bounds.X,
                            banner.Bounds.Y,
                            banner.Bounds.Width,
                            40),
                        MESSAGE_BANNER_STRETCH_DURATION, Easing.CubicIn
                    )
                );

            }
            // The text is set at the end in both branches. A hidden banner keeps the message on
            // its invisible label.
            bannerLabel.Text = bannerData.BannerMessage;
        }

        /// <summary>
        /// When enabled, the view fades to the given opacity (default 1) and moves to its resting
        /// position. Otherwise it fades to 0 and moves 7 units down.
        /// </summary>
        private async Task FadeTranslateView(bool enabled, View view, double? opacity = 1)
        {
            if (enabled)
            {
                await Task.WhenAll(
                    view.FadeTo(opacity.Value, BUTTON_GROUP_FADE_DURATION),
                    view.TranslateTo(0, 0, BUTTON_GROUP_FADE_DURATION)
                );
            }
            else
            {
                await Task.WhenAll(
                    view.FadeTo(0, BUTTON_GROUP_FADE_DURATION),
                    view.TranslateTo(0, 7, BUTTON_GROUP_FADE_DURATION)
                );
            }
        }

        /// <summary>
        /// Fades a view to full opacity, or to DISABLED_OPACTIY instead of hiding it.
        /// </summary>
        private async Task FadeView(bool enabled, View view)
        {
            if (enabled)
                await view.FadeTo(1, 300, Easing.SinIn);
            else
                await view.FadeTo(DISABLED_OPACTIY, 300, Easing.SinInOut);
        }

        /// <summary>
        /// Cross-fades between a button's normal and selected images. ViewModel.IsAnimating stays
        /// true from the start of the swap until both fades finish.
        /// </summary>
        private async Task ToggleButton(bool enabled, Image button, Image selectedButton)
        {
            ViewModel.IsAnimating = true;
            if (enabled)
            {
                // The incoming image is made visible before it fades in, and the outgoing one is
                // hidden after it fades out.
                selectedButton.IsVisible = true;
                await Task.WhenAll(
                    button.FadeTo(0, 300),
                    selectedButton.FadeTo(1, 300)
                );
                button.IsVisible = false;
            }
            else
            {
                button.IsVisible = true;
                await Task.WhenAll(
                    button.FadeTo(1, 300),
                    selectedButton.FadeTo(0, 300)
                );
                selectedButton.IsVisible = false;
            }
            ViewModel.IsAnimating = false;
        }

        /// <summary>
        /// Recomputes the remove layout's offset whenever its size changes. For example, width 60
        /// and column spacing 10 give -70, which moves it left by its own width plus the gap.
        /// </summary>
        private void RemoveLayout_SizeChanged(object sender, EventArgs e)
        {
            // A zero width is skipped, so the offset is set only once a width has been measured.
            if (RemoveLayout.Width != 0)
            {
                _removeLayoutTranslationX = -(RemoveLayout.Width + AreaSettingsGrid.ColumnSpacing);
                // When neither WetDryModeLayout nor WetModeLayout is visible, the offset is
                // applied at once to keep the remove layout in its shifted position.
                if (!WetDryModeLayout.IsVisible && !WetModeLayout.IsVisible)
                {
                    RemoveLayout.TranslationX = _removeLayoutTranslationX;
                }
            }
        }
    }
}
