/*
 * Holds the search state behind MainPage. The constructor loads every ENumber once, sorts the
 * list, prefixes each Number with "E" and exposes the list as AllNumbers. Phrase search filters
 * that list into FoundNumbers and SearchMessage. Keypad search builds SearchNumberText one
 * character at a time and sets FoundNumber once enough digits are entered. Each property raises a
 * change notification only when its value actually changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ENumbers.WP7.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace ENumbers.WP7.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        private IList<ENumber> _numbers;

        private ObservableCollection<ENumber> _foundNumbers;

        private ObservableCollection<ENumber> _allNumbers;

        private ENumber _foundNumber;

        private string _searchPhrase;
        private string _searchNumberText;
        private string _searchMessage;

        public RelayCommand TextSearchCommand { get; private set; }

        public MainViewModel(IENumberService eNumberService)
        {
            TextSearchCommand = new RelayCommand(SearchForPhrase);

            // The first ToList pulls the rows into memory, because ToNumber cannot be translated
            // to SQL. Entries sort by numeric value, then by text. For example "1000", "150a",
            // "150" and "100" become 100, 150, 150a, 1000.
            _numbers = eNumberService.GetAll().ToList().OrderBy(x => ToNumber(x.Number)).ThenBy(x => x.Number).ToList();
            foreach (var eNumber in _numbers)
            {
                // The prefix is added after sorting, on the shared objects. From here on both
                // searches and the display see values like "E459".
                eNumber.Number = "E" + eNumber.Number;
            }
            FoundNumbers = new ObservableCollection<ENumber>();
            AllNumbers = new ObservableCollection<ENumber>(_numbers);
            // The keypad text starts as "E", and neither backspace nor clear removes that E.
            SearchNumberText = "E";
        }

        public void SearchForPhrase()
        {
            // A blank phrase returns early, keeping the previous results and message.
            if(string.IsNullOrWhiteSpace(SearchPhrase))
            {
                return;
            }
            // Writing the trimmed value back raises SearchPhrase's change notification.
            SearchPhrase = SearchPhrase.Trim();

            // Matches a case-insensitive substring of Number or Name. For example "e45" matches
            // "E459".
            var foundNumbers =
                _numbers.Where(
                    number =>
                    number.Number != null && number.Number.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
                    number.Name != null && number.Name.IndexOf(SearchPhrase, System.StringComparison.OrdinalIgnoreCase) >= 0)
                    .OrderBy(e => ToNumber(e.Number)).ThenBy(e => e.Number).ToList();
            SearchMessage = foundNumbers.Count > 0 
                ? string.Format("Search results for '{0}'. {1} items found.", SearchPhrase, foundNumbers.Count)
                : string.Format("Nothing found for '{0}'", SearchPhrase);
            // A new collection replaces the old one, so bindings refresh through this property's
            // change notification.
            FoundNumbers = new ObservableCollection<ENumber>(foundNumbers);
        }

        public ObservableCollection<ENumber> FoundNumbers
        {
            get
            {
                return _foundNumbers;
            }

            set
            {
                if (_foundNumbers == value)
                {
                    return;
                }

                _foundNumbers = value;
                RaisePropertyChanged("FoundNumbers");
            }
        }

        public ObservableCollection<ENumber> AllNumbers
        {
            get
            {
                return _allNumbers;
            }

            set
            {
                if (_allNumbers == value)
                {
                    return;
                }

                _allNumbers = value;
                RaisePropertyChanged("AllNumbers");
            }
        }


        public ENumber FoundNumber
        {
            get
            {
                return _foundNumber;
            }

            set
            {
                if (_foundNumber == value)
                {
                    return;
                }

                _foundNumber = value;
                RaisePropertyChanged("FoundNumber");
            }
        }

        public string SearchPhrase
        {
            get
            {
                return _searchPhrase;
            }
            set
            {
                if (_searchPhrase == value)
                {
                    return;
                }

                _searchPhrase = value;
                RaisePropertyChanged("SearchPhrase");
            }
        }

        public string SearchNumberText
        {
            get
            {
                return _searchNumberText;
            }
            set
            {
                if (_searchNumberText == value)
                {
                    return;
                }

                _searchNumberText = value;
                RaisePropertyChanged("SearchNumberText");
            }
        }

        public string SearchMessage
        {
            get
            {
                return _searchMessage;
            }
            set
            {
                if (_searchMessage == value)
                {
                    return;
                }

                _searchMessage = value;
                RaisePropertyChanged("SearchMessage");
            }
        }

        public void SearchNumber(string character)
        {
            // Only a single non-blank character is handled. Other characters match no case and
            // leave the text unchanged.
            if (string.IsNullOrWhiteSpace(character) || string.IsNullOrWhiteSpace(SearchNumberText) || character.Length != 1)
            {
                return;
            }

            var current = SearchNumberText;
            // Upper-casing lets a lowercase "c" clear as well.
            switch(character.ToUpper())
            {
                case "<":
                    // Backspace never removes the leading E.
                    if (SearchNumberText.Length > 1)
                    {
                        SearchNumberText = SearchNumberText.Substring(0, SearchNumberText.Length - 1);
                    }
                    break;
                case "C":
                    SearchNumberText = "E";
                    break;

                case "0":
                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                    // Caps the text at five characters: E plus four digits.
                    if(SearchNumberText.Length < 5)
                    {
                        SearchNumberText += character;
                    }
                    break;
            }

            // Searches only when the text changed. "E45" clears FoundNumber, while "E459" (four
            // characters) runs SearchForNumber.
            if(SearchNumberText != current)
            {
                if (SearchNumberText.Length >= 4)
                {
                    SearchForNumber();
                }
                else
                {
                    FoundNumber = null;
                }
            }
        }

        private void SearchForNumber()
        {
            // An exact case-insensitive match is tried first.
            FoundNumber = _numbers.FirstOrDefault(n => n.Number.Equals(SearchNumberText, System.StringComparison.OrdinalIgnoreCase));
            if (FoundNumber == null)
            {
                // Otherwise the first entry starting with the text is taken only if it ends in a
                // non-digit. Because of the sort, typing E150 finds E150a but not E1500.
                var firstNumber = _numbers.FirstOrDefault(n => n.Number.StartsWith(SearchNumberText, System.StringComparison.OrdinalIgnoreCase));
                if (firstNumber != null)
                {
                    var lastChar = firstNumber.Number[firstNumber.Number.Length - 1];
                    if (lastChar < '0' || lastChar > '9')
                    {
                        FoundNumber = firstNumber;
                    }
                }
            }
        }

        private static int ToNumber(string eNumber)
        {
            // Keeps the digits in order and parses them, so "E150a" gives 150. int.Parse throws
            // when there are no digits or when the value exceeds the int range.
            var digits = eNumber.Where(ch => ch >= '0' && ch <= '9').ToArray();
            return int.Parse(new string(digits));
        }
    }
}
