/*
 * Holds two text values, Sigla and Nome, on a BasicBO; each setter calls OnPropertyChanged only
 * when the stored text actually changes.
 */
using System;
using Domain.Common;
namespace Domain.Financeiro
{
    public class UnidadeDaFederacaoBO : BasicBO
    {
        private String _Sigla;
        public String Sigla
        {
            get
            {
                return _Sigla;
            }
            set
            {
                // The comparison is ordinal, so it is case-sensitive: changing "sp" to "SP" still
                // notifies, while two nulls count as equal and return early.
                if (string.Equals(_Sigla, value, StringComparison.Ordinal)) return;
                _Sigla = value;
                OnPropertyChanged(nameof(Sigla));
            }
        }

        private String _Nome;
        public String Nome
        {
            get
            {
                return _Nome;
            }
            set
            {
                // Same rule as Sigla: an identical value, or null replacing null, skips the
                // assignment and the notification.
                if (string.Equals(_Nome, value, StringComparison.Ordinal)) return;
                _Nome = value;
                OnPropertyChanged(nameof(Nome));
            }
        }
    }
}
