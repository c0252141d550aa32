/*
 * Holds the achievement identifiers as named string constants. The class is static, so no instance
 * exists and callers read entries such as GPGSIds.achievement_as directly.
 */
using UnityEngine;

/// <summary>
/// Declared outside any namespace, so code in every namespace can name it without a using
/// directive.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Being const, each value is copied into calling code at compile time, so assemblies that use
    /// a constant must be rebuilt before they see a changed value.
    /// </summary>
    public const string achievement_offrande_gntique = "ACHIEVEMENT_ID_01";
    public const string achievement_survivaliste = "ACHIEVEMENT_ID_02";
    public const string achievement_survivant = "ACHIEVEMENT_ID_03";
    public const string achievement_silencieux = "ACHIEVEMENT_ID_04";
    public const string achievement_cacahute = "ACHIEVEMENT_ID_05";
    public const string achievement_frres_de_chasse = "ACHIEVEMENT_ID_06";
    public const string achievement_sauveur = "ACHIEVEMENT_ID_07";
    public const string achievement_fiat_lux = "ACHIEVEMENT_ID_08";
    public const string achievement_spcialit_locale = "ACHIEVEMENT_ID_09";
    public const string achievement_deux_reines = "ACHIEVEMENT_ID_10";
    public const string achievement_cherchons_le_secret = "ACHIEVEMENT_ID_11";
    public const string achievement_paradis = "ACHIEVEMENT_ID_12";
    public const string achievement_odysse = "ACHIEVEMENT_ID_13";
    /// <summary>
    /// This part can begin with a digit only because it follows the prefix, since a C# identifier
    /// cannot start with a digit.
    /// </summary>
    public const string achievement_3_minutes = "ACHIEVEMENT_ID_14";
    public const string achievement_alliance = "ACHIEVEMENT_ID_15";
    public const string achievement_runis = "ACHIEVEMENT_ID_16";
    public const string achievement_dfiance = "ACHIEVEMENT_ID_17";
    public const string achievement_perfection = "ACHIEVEMENT_ID_18";
    public const string achievement_alienologie = "ACHIEVEMENT_ID_19";
    public const string achievement_poison_lthal = "ACHIEVEMENT_ID_20";
    public const string achievement_justice = "ACHIEVEMENT_ID_21";
    public const string achievement_impur = "ACHIEVEMENT_ID_22";
    public const string achievement_lui = "ACHIEVEMENT_ID_23";
    public const string achievement_cur_pur = "ACHIEVEMENT_ID_24";
    public const string achievement_xanadu = "ACHIEVEMENT_ID_25";
    public const string achievement_interprte = "ACHIEVEMENT_ID_26";
    public const string achievement_chasseur_sacr = "ACHIEVEMENT_ID_27";
    public const string achievement_as = "ACHIEVEMENT_ID_28";
    public const string achievement_le_vrai_secret = "ACHIEVEMENT_ID_29";
    public const string achievement_conqurants = "ACHIEVEMENT_ID_30";
    public const string achievement_mthode_darius = "ACHIEVEMENT_ID_31";
    public const string achievement_cur_sensible = "ACHIEVEMENT_ID_32";
    /// <summary>
    /// Distinct from achievement_le_vrai_secret and achievement_le_secret_2, which each have their
    /// own value, so these three names are not interchangeable.
    /// </summary>
    public const string achievement_le_secret = "ACHIEVEMENT_ID_33";
    public const string achievement_tomates_humaines = "ACHIEVEMENT_ID_34";
    public const string achievement_traitre = "ACHIEVEMENT_ID_35";
    public const string achievement_pizza_potentielle = "ACHIEVEMENT_ID_36";
    public const string achievement_libres = "ACHIEVEMENT_ID_37";
    public const string achievement_guerrier = "ACHIEVEMENT_ID_38";
    public const string achievement_initi = "ACHIEVEMENT_ID_39";
    /// <summary>
    /// The _2 suffix separates this name from achievement_le_secret, and the two resolve to
    /// different identifiers, 40 versus 33.
    /// </summary>
    public const string achievement_le_secret_2 = "ACHIEVEMENT_ID_40";
    public const string achievement_le_tueur = "ACHIEVEMENT_ID_41";
    public const string achievement_colonie = "ACHIEVEMENT_ID_42";
    public const string achievement_fidle = "ACHIEVEMENT_ID_43";
    public const string achievement_menstruations = "ACHIEVEMENT_ID_44";
    public const string achievement_alephs = "ACHIEVEMENT_ID_45";
    public const string achievement_la_troisime = "ACHIEVEMENT_ID_46";
    /// <summary>
    /// Not the same entry as achievement_vieux_ennemis_nouveaux_amis further down, which carries a
    /// different value.
    /// </summary>
    public const string achievement_vieil_ami_nouveaux_ennemis = "ACHIEVEMENT_ID_47";
    public const string achievement_en_route = "ACHIEVEMENT_ID_48";
    public const string achievement_vieux_amis_jeunes_lgumes = "ACHIEVEMENT_ID_49";
    public const string achievement_nouveaux_allis = "ACHIEVEMENT_ID_50";
    public const string achievement_tomates_tomates = "ACHIEVEMENT_ID_51";
    public const string achievement_idylle = "ACHIEVEMENT_ID_52";
    public const string achievement_arche = "ACHIEVEMENT_ID_53";
    public const string achievement_impie = "ACHIEVEMENT_ID_54";
    public const string achievement_cur_doux = "ACHIEVEMENT_ID_55";
    public const string achievement_guide = "ACHIEVEMENT_ID_56";
    public const string achievement_dpart = "ACHIEVEMENT_ID_57";
    public const string achievement_les_destructeurs = "ACHIEVEMENT_ID_58";
    public const string achievement_futur_testament = "ACHIEVEMENT_ID_59";
    public const string achievement_traducteur = "ACHIEVEMENT_ID_60";
    public const string achievement_chasseur = "ACHIEVEMENT_ID_61";
    public const string achievement_confrontation = "ACHIEVEMENT_ID_62";
    public const string achievement_got_trange = "ACHIEVEMENT_ID_63";
    /// <summary>
    /// This is the last of 64 entries. Values run from ACHIEVEMENT_ID_01 to ACHIEVEMENT_ID_64 in
    /// declaration order with none repeated, so a new entry needs a value not used above.
    /// </summary>
    public const string achievement_vieux_ennemis_nouveaux_amis = "ACHIEVEMENT_ID_64";
}
