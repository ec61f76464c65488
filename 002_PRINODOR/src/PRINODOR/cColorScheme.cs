using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PRINODOR
{
        /// <summary>
        /// Represents a color scheme (all attributes are optional).
        /// </summary>
        [Serializable]
        public class cColorScheme : ICloneable
        {
            bool _BuildIn = false;

            /// <summary>
            /// Resets all attributes (except name and buildin-flag) to their default values.
            /// </summary>
            public void ResetToDefault()
            {
                // These values must stay in step with the field initialisers further down, because
                // a freshly built scheme and a reset one are both meant to hold the defaults.
                // Changing a colour in only one place makes "restore defaults" give different
                // colours from a new scheme. The name and the BuildIn flag are left alone, so a
                // reset built-in scheme keeps its name and stays read-only.
                _SpectrumColor = Color.FromArgb(255, 0, 0);
                _SpectrumBorderColor = Color.FromArgb(128, 0, 0);
                _SpectrumBackgroundColor = Color.FromArgb(50, 0, 0);
                _OscilliscopeCenterLineColor = Color.FromArgb(128, 0, 0);
                _OscilliscopeLeftLineColor = Color.FromArgb(255, 0, 0);
                _OscilliscopeRightLineColor = Color.FromArgb(218,165,32);
                _OscilliscopeSeparatorColor = Color.FromArgb(128, 0, 0);
                _VUMeterHighColor = Color.FromArgb(255, 0, 0);
                _VUMeterMidColor = Color.FromArgb(255, 255, 0);
                _VUMeterLowColor = Color.FromArgb(0, 255, 0);
                _VUBackgroundColor = Color.FromArgb(50, 0, 0);
                _DisplayBackgroundColor = Color.FromArgb(0, 0, 0);
                _DisplayInActiveDotColor = Color.FromArgb(50, 0, 0);
                _DisplayActiveDotColor = Color.FromArgb(255, 0, 0);
                _SeekBarBackgroundColor = Color.FromArgb(50, 0, 0);
                _SeekBarElapsedColor = Color.FromArgb(192, 0, 0);
                _SeekBarBorderColor = Color.FromArgb(128, 0, 0);
                // Waveform A is the colour shown as "WaveForm Weak" and B as "WaveForm Peak" in
                // the grid. Their default order, yellow then red, matches those labels.
                _SeekBarWaveFormColorA = Color.Yellow;
                _SeekBarWaveFormColorB = Color.Red;
                _SeekLine = Color.White;
                _VolumeBackgroundColor = Color.FromArgb(50, 0, 0);
                _VolumeInActiveDotColor = Color.FromArgb(50, 0, 0);
                _VolumeActiveDotColor = Color.FromArgb(255, 0, 0);
                _VolumeBorderColor = Color.FromArgb(128, 0, 0);
                // The three spectrum gradient colours run top, mid, bottom as red, yellow, green.
                // They use named colours rather than FromArgb, but Red and Yellow carry the same
                // RGB values as the FromArgb(255, 0, 0) and (255, 255, 0) used elsewhere.
                _SpectrumColorA = Color.Red;
                _SpectrumColorB = Color.Yellow;
                _SpectrumColorC = Color.Green;
            }


            /// <summary>
            /// Gets or sets wether this scheme is build-in (cannot be edited) or not.
            /// </summary>
            [Browsable(false)]
            public bool BuildIn
            {
                // This flag is hidden from the property grid by Browsable(false), so it can only
                // be set in code. Nothing in this class enforces the read-only meaning. The
                // property setters and ResetToDefault work the same on a built-in scheme, so any
                // locking has to be done by the code that edits the scheme.
                get { return _BuildIn; }
                set { _BuildIn = value; }
            }

            /// <summary>
            /// Gets or sets the name of the color scheme.
            /// </summary>
            [ReadOnly(false),
            Category("Globals"),
            Description("Defines the name of the color scheme."),
            DisplayName("Scheme Name")]
            public string SchemeName
            {
                // The name starts as an empty string when the parameterless constructor is used.
                // It stays null if the other constructor is given null, because no check is made
                // there.
                get { return _SchemeName; }
                set { _SchemeName = value; }
            }
            #region Spectrum Analyzer
            /// <summary>
            /// Gets or sets the color of the top-spectrum.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum Analyzer"),
            Description("Color of the top-spectrum"),
            DisplayName("Spectrum Color A")]
            public Color SpectrumColorA
            {
                get { return _SpectrumColorA; }
                set { _SpectrumColorA = value; }
            }

            /// <summary>
            /// Gets or sets the color of the mid-spectrum.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum Analyzer"),
            Description("Color of the mid-spectrum"),
            DisplayName("Spectrum Color B")]
            public Color SpectrumColorB
            {
                get { return _SpectrumColorB; }
                set { _SpectrumColorB = value; }
            }

            /// <summary>
            /// Gets or sets the color of the bottom-spectrum.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum Analyzer"),
            Description("Color of the bottom-spectrum"),
            DisplayName("Spectrum Color C")]
            public Color SpectrumColorC
            {
                get { return _SpectrumColorC; }
                set { _SpectrumColorC = value; }
            }

            /// <summary>
            /// Gets or sets the color of the spectrum analyzer (scope color).
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum Analyzer"),
            Description("Color of the spectrum analyzer (scope color)."),
            DisplayName("Spectrum")]
            public Color SpectrumColor
            {
                get { return _SpectrumColor; }
                set { _SpectrumColor = value; }
            }
            /// <summary>
            /// Gets or sets the color of the spectrum analyzer border.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum/Oscilliscope/VuMeter"),
            Description("Color of the spectrum and oscilliscope border."),
            DisplayName("Border")]
            public Color SpectrumBorderColor
            {
                // The grid files this property under the category "Spectrum/Oscilliscope/VuMeter",
                // while the background below uses "Spectrum/Oscilliscope". The grid groups
                // properties by exact category text, so these two appear under separate headings.
                // Making the strings match would merge them.
                get { return _SpectrumBorderColor; }
                set { _SpectrumBorderColor = value; }
            }

            /// <summary>
            /// Gets or sets the background color of the spectrum analyzer.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum/Oscilliscope"),
            Description("Color of the spectrum and oscilliscope background."),
            DisplayName("Background")]
            public Color SpectrumBackgroundColor
            {
                // This property shares a category with the oscilloscope properties, so in the grid
                // it appears among them rather than under "Spectrum Analyzer".
                get { return _SpectrumBackgroundColor; }
                set { _SpectrumBackgroundColor = value; }
            }
            #endregion
            #region Oscilliscope
            /// <summary>
            /// Gets or sets the center line of the oscilliscope.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum/Oscilliscope"),
            Description("Center line of the oscilliscope."),
            DisplayName("Osc. Center Line")]
            public Color OscilliscopeCenterLineColor
            {
                get { return _OscilliscopeCenterLineColor; }
                set { _OscilliscopeCenterLineColor = value; }
            }

            /// <summary>
            /// Gets or sets the color of the left-channel graph for the oscilliscope.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum/Oscilliscope"),
            Description("Color of the line representing the Left channel of the Oscilliscope."),
            DisplayName("Osc. Left Line")]
            public Color OscilliscopeLeftLineColor
            {
                get { return _OscilliscopeLeftLineColor; }
                set { _OscilliscopeLeftLineColor = value; }
            }
            /// <summary>
            /// Gets or sets the color of the right-channel graph for the oscilliscope.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum/Oscilliscope"),
            Description("Color of the line representing the Right channel of the Oscilliscope."),
            DisplayName("Osc. Right Line")]
            public Color OscilliscopeRightLineColor
            {
                get { return _OscilliscopeRightLineColor; }
                set { _OscilliscopeRightLineColor = value; }
            }
            /// <summary>
            /// Gets or sets the color of the separator line for the oscilliscope.
            /// </summary>
            [ReadOnly(false),
            Category("Spectrum/Oscilliscope"),
            Description("Color of the separator line."),
            DisplayName("Osc. Separator Line")]
            public Color OscilliscopeSeparatorColor
            {
                get { return _OscilliscopeSeparatorColor; }
                set { _OscilliscopeSeparatorColor = value; }
            }
            #endregion
            #region VU-Meter
            /// <summary>
            /// Gets or sets the low-value (color) of the vu-meter.
            /// </summary>
            [ReadOnly(false),
            Category("VU-Meter"),
            Description("Color of the Low Value VU-Meter."),
            DisplayName("Low Color")]
            public Color VUMeterLowColor
            {
                get { return _VUMeterLowColor; }
                set { _VUMeterLowColor = value; }
            }
            /// <summary>
            /// Gets or sets the medium-value (color) of the vu-meter.
            /// </summary>
            [ReadOnly(false),
            Category("VU-Meter"),
            Description("Color of the Medium Value VU-Meter."),
            DisplayName("Mid Color")]
            public Color VUMeterMidColor
            {
                get { return _VUMeterMidColor; }
                set { _VUMeterMidColor = value; }
            }
            /// <summary>
            /// Gets or sets the high-value (color) of the vu-meter.
            /// </summary>
            [ReadOnly(false),
            Category("VU-Meter"),
            Description("Color of the High Value VU-Meter."),
            DisplayName("High Color")]
            public Color VUMeterHighColor
            {
                get { return _VUMeterHighColor; }
                set { _VUMeterHighColor = value; }
            }

            /// <summary>
            /// Sets or gets the bakground-color of the vu-meter.
            /// </summary>
            [ReadOnly(false),
            Category("VU-Meter"),
            Description("Color of the Background."),
            DisplayName("Background")]
            public Color VUBackgroundColor
            {
                get { return _VUBackgroundColor; }
                set { _VUBackgroundColor = value; }
            }
            #endregion
            #region Display
            /// <summary>
            /// Gets or sets the background color of the display.
            /// </summary>
            [ReadOnly(false),
            Category("Display"),
            Description("Background color of the display (representing un-lit space)."),
            DisplayName("Background")]
            public Color DisplayBackgroundColor
            {
                get { return _DisplayBackgroundColor; }
                set { _DisplayBackgroundColor = value; }
            }

            /// <summary>
            /// Gets or sets the in-active dot color of the display.
            /// </summary>
            [ReadOnly(false),
            Category("Display"),
            Description("In-Active dot color."),
            DisplayName("In-Active Dot")]
            public Color DisplayInActiveDotColor
            {
                get { return _DisplayInActiveDotColor; }
                set { _DisplayInActiveDotColor = value; }
            }
            /// <summary>
            /// Gets or sets the active dot color of the display.
            /// </summary>
            [ReadOnly(false),
            Category("Display"),
            Description("Active dot color."),
            DisplayName("Active Dot")]
            public Color DisplayActiveDotColor
            {
                get { return _DisplayActiveDotColor; }
                set { _DisplayActiveDotColor = value; }
            }
            #endregion
            #region Seek Bar
            /// <summary>
            /// Gets or sets the background color of the seek-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Seek Bar"),
            Description("Background color of the seek-bar."),
            DisplayName("Background")]
            public Color SeekBarBackgroundColor
            {
                get { return _SeekBarBackgroundColor; }
                set { _SeekBarBackgroundColor = value; }
            }

            /// <summary>
            /// Gets or sets the elapsed color of the seek-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Seek Bar"),
            Description("Color of the seek-bar's elapsed (visualization)."),
            DisplayName("Elapsed")]
            public Color SeekBarElapsedColor
            {
                get { return _SeekBarElapsedColor; }
                set { _SeekBarElapsedColor = value; }
            }
            /// <summary>
            /// Gets or sets the border color of the seek-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Seek Bar"),
            Description("Color of the seek-bar's border."),
            DisplayName("Border")]
            public Color SeekBarBorderColor
            {
                get { return _SeekBarBorderColor; }
                set { _SeekBarBorderColor = value; }
            }
            /// <summary>
            /// Gets or sets the weak color of the waveform of the seek-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Seek Bar"),
            Description("Weak Color of the seek-bar's waveform."),
            DisplayName("WaveForm Weak")]
            public Color SeekBarWaveFormA
            {
                get { return _SeekBarWaveFormColorA; }
                set { _SeekBarWaveFormColorA = value; }
            }

            /// <summary>
            /// Gets or sets the peak color of the waveform of the seek-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Seek Bar"),
            Description("Peak Color of the seek-bar's waveform."),
            DisplayName("WaveForm Peak")]
            public Color SeekBarWaveFormB
            {
                get { return _SeekBarWaveFormColorB; }
                set { _SeekBarWaveFormColorB = value; }
            }

            /// <summary>
            /// Gets or sets the "seek-line"
            /// </summary>
            [ReadOnly(false),
            Category("Seek Bar"),
            Description("Seek line (edge) of seek-bar progress."),
            DisplayName("Seek Line")]
            public Color SeekLine
            {
                get { return _SeekLine; }
                set { _SeekLine = value; }
            }
            #endregion
            #region Volume Bar
            /// <summary>
            /// Gets or sets the background color of the volume-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Volume Bar"),
            Description("Background color of the volume-bar."),
            DisplayName("Background")]
            public Color VolumeBackground
            {
                // This property is named VolumeBackground, without the "Color" suffix the other
                // properties carry. Serialization works on the private field, but code that binds
                // or reflects on property names has to use this exact name.
                get { return _VolumeBackgroundColor; }
                set { _VolumeBackgroundColor = value; }
            }
            /// <summary>
            /// Gets or sets the in-active dot color of the volume-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Volume Bar"),
            Description("Color of the in-active dot (un-lit space)"),
            DisplayName("In-Active Dot")]
            public Color VolumeInActiveDotColor
            {
                get { return _VolumeInActiveDotColor; }
                set { _VolumeInActiveDotColor = value; }
            }
            /// <summary>
            /// Gets or sets the active dot color of the volume-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Volume Bar"),
            Description("Color of the active dot"),
            DisplayName("Active Dot")]
            public Color VolumeActiveDotColor
            {
                get { return _VolumeActiveDotColor; }
                set { _VolumeActiveDotColor = value; }
            }
            /// <summary>
            /// Gets or sets the border color of the volume-bar.
            /// </summary>
            [ReadOnly(false),
            Category("Volume Bar"),
            Description("Color of the volume bar border."),
            DisplayName("Border")]
            public Color VolumeBorderColor
            {
                get { return _VolumeBorderColor; }
                set { _VolumeBorderColor = value; }
            }
            #endregion
            /// <summary>
            /// These initialisers give each new instance the same colours that ResetToDefault sets,
            /// and the two lists have to be edited together. The class is marked Serializable, so
            /// renaming or removing any of these fields changes the stored form and can break
            /// loading of schemes saved earlier.
            /// </summary>
            private Color _SpectrumColor = Color.FromArgb(255, 0, 0);
            private Color _SpectrumBorderColor = Color.FromArgb(128, 0, 0);
            private Color _SpectrumBackgroundColor = Color.FromArgb(50, 0, 0);
            private Color _OscilliscopeCenterLineColor = Color.FromArgb(128, 0, 0);
            private Color _OscilliscopeLeftLineColor = Color.FromArgb(255, 0, 0);
            /// <summary>
            /// This is the only default outside the red, yellow and green family, so the right
            /// oscilloscope channel can be told apart from the red left channel.
            /// </summary>
            private Color _OscilliscopeRightLineColor = Color.FromArgb(218,165,32);
            private Color _OscilliscopeSeparatorColor = Color.FromArgb(128, 0, 0);
            private Color _VUMeterLowColor = Color.FromArgb(0, 255, 0);
            private Color _VUMeterMidColor = Color.FromArgb(255, 255, 0);
            private Color _VUMeterHighColor = Color.FromArgb(255, 0, 0);
            private Color _VUBackgroundColor = Color.FromArgb(50, 0, 0);
            /// <summary>
            /// The display background defaults to pure black. This is darker than the (50, 0, 0)
            /// tone used for the other backgrounds and for the in-active dots.
            /// </summary>
            private Color _DisplayBackgroundColor = Color.FromArgb(0, 0, 0);
            /// <summary>
            /// The in-active dot default equals the display's dim red background tone used on the
            /// other parts. Unlit dots therefore show faintly against the black display background.
            /// </summary>
            private Color _DisplayInActiveDotColor = Color.FromArgb(50, 0, 0);
            private Color _DisplayActiveDotColor = Color.FromArgb(255, 0, 0);
            private Color _SeekBarBackgroundColor = Color.FromArgb(50, 0, 0);
            private Color _SeekBarElapsedColor = Color.FromArgb(192, 0, 0);
            private Color _SeekBarBorderColor = Color.FromArgb(128, 0, 0);
            private Color _SeekBarWaveFormColorA = Color.Yellow;
            private Color _SeekBarWaveFormColorB = Color.Red;
            private Color _VolumeBackgroundColor = Color.FromArgb(50, 0, 0);
            /// <summary>
            /// The volume bar's in-active dots default to the same colour as its background, so
            /// unlit dots cannot be seen until one of the two is changed.
            /// </summary>
            private Color _VolumeInActiveDotColor = Color.FromArgb(50, 0, 0);
            private Color _VolumeActiveDotColor = Color.FromArgb(255, 0, 0);
            private Color _VolumeBorderColor = Color.FromArgb(128, 0, 0);
            private Color _SpectrumColorA = Color.Red;
            private Color _SpectrumColorB = Color.Yellow;
            private Color _SpectrumColorC = Color.Green;
            private Color _SeekLine = Color.White;
            /// <summary>
            /// An empty string is used here so the name is never null for a scheme built without a
            /// name.
            /// </summary>
            private string _SchemeName = "";

            /// <summary>
            /// Creates a new instance of the colorscheme-class with a specific name.
            /// </summary>
            /// <param name="schemename"></param>
            public cColorScheme(string schemename)
            {
                // The value is stored exactly as given. It is not trimmed, no check is made for
                // uniqueness, and null is allowed.
                _SchemeName = schemename;
            }
            /// <summary>
            /// Creates a new instance of the color-scheme (without a name)
            /// </summary>
            public cColorScheme()
            {
            }


            #region ICloneable Members

            /// <summary>
            /// Returns a clone of this object.
            /// </summary>
            /// <returns>Clone of this object</returns>
            public object Clone()
            {
                // MemberwiseClone makes a shallow copy. Every colour field is a Color struct, so
                // its value is copied and editing the clone's colours leaves the source scheme
                // unchanged. The name is a string, which cannot be changed in place, so the two
                // schemes only look shared until one is assigned a new name. The BuildIn flag is
                // copied too, so a clone of a built-in scheme stays built-in until the caller
                // clears it.
                return this.MemberwiseClone();
            }

            #endregion
        }
}
