/*
 * Kinds of chest, smallest first: code that looks for the best chest in the slots compares the
 * values, so None must stay lowest and each larger chest after the smaller ones.
 */
public enum ChestType
{
	None,
	WoodFree,
	Bronze,
	Silver,
	GoldDaily,
	Magic,
	SuperMagic,
}
