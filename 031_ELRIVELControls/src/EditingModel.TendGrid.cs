/*
 * Ties an editing model to its TendGrid and starts it with an empty list of keys that begin
 * editing.
 */
using System.Collections.Generic;
using System.Windows.Input;
namespace ELRIVEL.Controls
{
    internal class TendGridEditingModel : EditingModel
    {
        internal TendGrid _owner{set;get;}
        internal TendGridEditingModel(TendGrid owner)
        {
            _owner = owner;
            this.BeginEditingKeys = new List<Key>();
        }
    }
}
