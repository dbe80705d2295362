/*
 * Defines a fixed list of country code and name pairs, held as an observable collection so a list
 * control can bind to it. The constructor fills the table first and then takes CurrentCode from
 * the app's resources. GetSelectedIndex maps that code back to a position in the list, which a
 * picker can use as its first selection. Every entry pairs a two-letter upper-case code with an
 * English name, and the entries are added in alphabetical order of name.
 */
using System;
using MyTrax;
using MyTrax.Model.Track;

namespace MyTrax.Model.WayPoint
{
  /// <summary>
  /// One entry pairing a short Code with a display Name; both are plain settable strings, and
  /// nothing checks their format or uniqueness.
  /// </summary>
  public class GPSiesCountryCode
  {
    public string Code { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Sets both fields to empty strings rather than null, so GetSelectedIndex can call Code.Equals
    /// on such an entry without a null check.
    /// </summary>
    public GPSiesCountryCode()
    {
      Code = string.Empty;
      Name = string.Empty;
    }

    /// <summary>
    /// Stores the arguments as given; a null code here would make GetSelectedIndex throw a
    /// NullReferenceException when the scan reaches this entry.
    /// </summary>
    public GPSiesCountryCode( string code, string name )
    {
      Code = code;
      Name = name;
    }
  }

  /// <summary>
  /// Deriving from ObservableCollection means each Add raises a change notification, so a bound
  /// control sees the table grow one entry at a time while FillList runs.
  /// </summary>
  public class GPSiesCountryCodes : System.Collections.ObjectModel.ObservableCollection<GPSiesCountryCode>
  {
    /// <summary>
    /// Code to preselect; it is compared exactly and case-sensitively against each entry's Code, so
    /// it must use the table's upper-case form, for example "DE", not "de".
    /// </summary>
    public string CurrentCode { get; set; }
    public GPSiesCountryCodes()
    {
      // The table is filled before CurrentCode is set, so GetSelectedIndex gives a real position
      // as soon as the constructor returns.
      FillList();
      CurrentCode = AppResources.String_Country_code;
    }

    /// <summary>
    /// Linear scan that returns the position of the first entry whose Code equals CurrentCode. With
    /// no match, or with a null CurrentCode, it returns 0, the same index as the first entry, so an
    /// unknown code quietly selects "AF". Example: for CurrentCode "AT" the scan passes AF, AL, DZ,
    /// AD, AO, AR, AM and AU, then matches and returns 8.
    /// </summary>
    public int GetSelectedIndex()
    {
      int i = 0;
      foreach (GPSiesCountryCode c in this)
      {
        if (c.Code.Equals(CurrentCode))
        {
          return i;
        }
        i++;
      }
      return 0;
    }

    /// <summary>
    /// Adds 118 fixed entries, one per line, sorted by English name rather than by code, so "CH"
    /// (Switzerland) sits near the end. Nothing checks for duplicates, and because the method is
    /// protected, calling it again from a subclass would add every entry a second time.
    /// </summary>
    protected void FillList()
    {
      Add( new GPSiesCountryCode( "AF", "Afghanistan" ) );
      Add( new GPSiesCountryCode( "AL", "Albania" ) );
      Add( new GPSiesCountryCode( "DZ", "Algeria" ) );
      Add( new GPSiesCountryCode( "AD", "Andorra" ) );
      Add( new GPSiesCountryCode( "AO", "Angola" ) );
      Add( new GPSiesCountryCode( "AR", "Argentina" ) );
      Add( new GPSiesCountryCode( "AM", "Armenia" ) );
      Add( new GPSiesCountryCode( "AU", "Australia" ) );
      Add( new GPSiesCountryCode( "AT", "Austria" ) );
      Add( new GPSiesCountryCode( "AZ", "Azerbaijan" ) );
      Add( new GPSiesCountryCode( "BH", "Bahrain" ) );
      Add( new GPSiesCountryCode( "BD", "Bangladesh" ) );
      Add( new GPSiesCountryCode( "BY", "Belarus" ) );
      Add( new GPSiesCountryCode( "BE", "Belgium" ) );
      Add( new GPSiesCountryCode( "BO", "Bolivia" ) );
      Add( new GPSiesCountryCode( "BA", "Bosnia and Herzegovina" ) );
      Add( new GPSiesCountryCode( "BR", "Brazil" ) );
      Add( new GPSiesCountryCode( "BG", "Bulgaria" ) );
      Add( new GPSiesCountryCode( "KH", "Cambodia" ) );
      Add( new GPSiesCountryCode( "CM", "Cameroon" ) );
      Add( new GPSiesCountryCode( "CA", "Canada" ) );
      Add( new GPSiesCountryCode( "CL", "Chile" ) );
      Add( new GPSiesCountryCode( "CN", "China" ) );
      Add( new GPSiesCountryCode( "CO", "Colombia" ) );
      Add( new GPSiesCountryCode( "CR", "Costa Rica" ) );
      Add( new GPSiesCountryCode( "HR", "Croatia" ) );
      Add( new GPSiesCountryCode( "CU", "Cuba" ) );
      Add( new GPSiesCountryCode( "CY", "Cyprus" ) );
      Add( new GPSiesCountryCode( "CZ", "Czech Republic" ) );
      Add( new GPSiesCountryCode( "DK", "Denmark" ) );
      Add( new GPSiesCountryCode( "EC", "Ecuador" ) );
      Add( new GPSiesCountryCode( "EG", "Egypt" ) );
      Add( new GPSiesCountryCode( "EE", "Estonia" ) );
      Add( new GPSiesCountryCode( "FI", "Finland" ) );
      Add( new GPSiesCountryCode( "FR", "France" ) );
      Add( new GPSiesCountryCode( "GE", "Georgia" ) );
      Add( new GPSiesCountryCode( "DE", "Germany" ) );
      Add( new GPSiesCountryCode( "GH", "Ghana" ) );
      Add( new GPSiesCountryCode( "GR", "Greece" ) );
      Add( new GPSiesCountryCode( "HK", "Hong Kong" ) );
      Add( new GPSiesCountryCode( "HU", "Hungary" ) );
      Add( new GPSiesCountryCode( "IS", "Iceland" ) );
      Add( new GPSiesCountryCode( "IN", "India" ) );
      Add( new GPSiesCountryCode( "ID", "Indonesia" ) );
      Add( new GPSiesCountryCode( "IR", "Iran" ) );
      Add( new GPSiesCountryCode( "IQ", "Iraq" ) );
      Add( new GPSiesCountryCode( "IE", "Ireland" ) );
      Add( new GPSiesCountryCode( "IL", "Israel" ) );
      Add( new GPSiesCountryCode( "IT", "Italy" ) );
      Add( new GPSiesCountryCode( "JM", "Jamaica" ) );
      Add( new GPSiesCountryCode( "JP", "Japan" ) );
      Add( new GPSiesCountryCode( "KZ", "Kazakhstan" ) );
      Add( new GPSiesCountryCode( "KE", "Kenya" ) );
      Add( new GPSiesCountryCode( "KW", "Kuwait" ) );
      Add( new GPSiesCountryCode( "LA", "Laos" ) );
      Add( new GPSiesCountryCode( "LV", "Latvia" ) );
      Add( new GPSiesCountryCode( "LB", "Lebanon" ) );
      Add( new GPSiesCountryCode( "LY", "Libya" ) );
      Add( new GPSiesCountryCode( "LI", "Liechtenstein" ) );
      Add( new GPSiesCountryCode( "LT", "Lithuania" ) );
      Add( new GPSiesCountryCode( "LU", "Luxembourg" ) );
      Add( new GPSiesCountryCode( "MK", "Macedonia" ) );
      Add( new GPSiesCountryCode( "MG", "Madagascar" ) );
      Add( new GPSiesCountryCode( "MY", "Malaysia" ) );
      Add( new GPSiesCountryCode( "MT", "Malta" ) );
      Add( new GPSiesCountryCode( "MX", "Mexico" ) );
      Add( new GPSiesCountryCode( "MC", "Monaco" ) );
      Add( new GPSiesCountryCode( "ME", "Montenegro" ) );
      Add( new GPSiesCountryCode( "MA", "Morocco" ) );
      Add( new GPSiesCountryCode( "MZ", "Mozambique" ) );
      Add( new GPSiesCountryCode( "MM", "Myanmar" ) );
      Add( new GPSiesCountryCode( "NA", "Namibia" ) );
      Add( new GPSiesCountryCode( "NP", "Nepal" ) );
      Add( new GPSiesCountryCode( "NL", "Netherlands" ) );
      Add( new GPSiesCountryCode( "NZ", "New Zealand" ) );
      Add( new GPSiesCountryCode( "NI", "Nicaragua" ) );
      Add( new GPSiesCountryCode( "NG", "Nigeria" ) );
      Add( new GPSiesCountryCode( "KP", "North Korea" ) );
      Add( new GPSiesCountryCode( "NO", "Norway" ) );
      Add( new GPSiesCountryCode( "PK", "Pakistan" ) );
      Add( new GPSiesCountryCode( "PS", "Palestinian Territory" ) );
      Add( new GPSiesCountryCode( "PY", "Paraguay" ) );
      Add( new GPSiesCountryCode( "PE", "Peru" ) );
      Add( new GPSiesCountryCode( "PL", "Poland" ) );
      Add( new GPSiesCountryCode( "PT", "Portugal" ) );
      Add( new GPSiesCountryCode( "PR", "Puerto Rico" ) );
      Add( new GPSiesCountryCode( "RO", "Romania" ) );
      Add( new GPSiesCountryCode( "RU", "Russia" ) );
      Add( new GPSiesCountryCode( "SA", "Saudi Arabia" ) );
      Add( new GPSiesCountryCode( "SN", "Senegal" ) );
      Add( new GPSiesCountryCode( "RS", "Serbia" ) );
      Add( new GPSiesCountryCode( "SG", "Singapore" ) );
      Add( new GPSiesCountryCode( "SK", "Slovakia" ) );
      Add( new GPSiesCountryCode( "SI", "Slovenia" ) );
      Add( new GPSiesCountryCode( "ZA", "South Africa" ) );
      Add( new GPSiesCountryCode( "KR", "South Korea" ) );
      Add( new GPSiesCountryCode( "ES", "Spain" ) );
      Add( new GPSiesCountryCode( "LK", "Sri Lanka" ) );
      Add( new GPSiesCountryCode( "SD", "Sudan" ) );
      Add( new GPSiesCountryCode( "SE", "Sweden" ) );
      Add( new GPSiesCountryCode( "CH", "Switzerland" ) );
      Add( new GPSiesCountryCode( "SY", "Syria" ) );
      Add( new GPSiesCountryCode( "TW", "Taiwan" ) );
      Add( new GPSiesCountryCode( "TZ", "Tanzania" ) );
      Add( new GPSiesCountryCode( "TH", "Thailand" ) );
      Add( new GPSiesCountryCode( "TN", "Tunisia" ) );
      Add( new GPSiesCountryCode( "TR", "Turkey" ) );
      Add( new GPSiesCountryCode( "UA", "Ukraine" ) );
      Add( new GPSiesCountryCode( "AE", "United Arab Emirates" ) );
      Add( new GPSiesCountryCode( "GB", "United Kingdom" ) );
      Add( new GPSiesCountryCode( "US", "United States" ) );
      Add( new GPSiesCountryCode( "UY", "Uruguay" ) );
      Add( new GPSiesCountryCode( "UZ", "Uzbekistan" ) );
      Add( new GPSiesCountryCode( "VE", "Venezuela" ) );
      Add( new GPSiesCountryCode( "VN", "Vietnam" ) );
      Add( new GPSiesCountryCode( "YE", "Yemen" ) );
      Add( new GPSiesCountryCode( "ZM", "Zambia" ) );
      Add( new GPSiesCountryCode( "ZW", "Zimbabwe" ) );
    }
  }
}
