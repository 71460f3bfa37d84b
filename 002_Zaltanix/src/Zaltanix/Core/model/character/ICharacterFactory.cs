/*
 * Generic factory that builds a character of a Character subtype from a static template and a
 * dynamic data model.
 */
namespace zaltanix.core.model.character
{
    public interface ICharacterFactory<TCharacter, TStaticModel, TDynamicModel>
        where TCharacter : Character
        where TStaticModel : CharacterStaticModel
        where TDynamicModel : CharacterDynamicModel
    {
        TCharacter Create(TStaticModel template, TDynamicModel data);
    }
}
