/// <summary>
/// What a menu PostIt does when clicked; MenuManager.ClickHappened tells them apart.
/// </summary>
public enum ButtonFunction {
	DEBUT_CHOIX_PROFIL,
	DEBUT_PROFIL1, DEBUT_PROFIL2, DEBUT_PROFIL3,
	DEBUT_OPTIONS,
	CREDITS,
	QUITTER,
	RETOUR,
	BACK_TO_MENU,
	DELETE1, DELETE2, DELETE3,
	CONFIRM_DELETE1, CONFIRM_DELETE2, CONFIRM_DELETE3,
	MUSIC_VOLUME, FX_VOLUME, AMB_VOLUME
};
