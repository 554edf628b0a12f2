/*
 * Base for the domain objects: holds an Id, the IRepositorio used for lookups and a TimeStamp, and
 * raises PropertyChanged through OnPropertyChanged. The Id and Repositorio setters return early on
 * an equal value, so handlers hear only real changes; Repositorio is compared by reference.
 * TimeStamp raises nothing.
 */
using System.ComponentModel;

namespace Domain.Common {
    public class BasicBO : INotifyPropertyChanged {
        public int Id {
            get { return id; }
            set {
                if (id == value)
                    return;

                id = value;

                OnPropertyChanged(nameof(Id));
            }
        }

        public IRepositorio Repositorio {
            get { return repositorio; }
            set {
                if (repositorio == value)
                    return;

                repositorio = value;

                OnPropertyChanged(nameof(Repositorio));
            }
        }

        public byte[] TimeStamp { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected IRepositorio repositorio;
        private int id;
    }
}
