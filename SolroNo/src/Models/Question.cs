/*
 * Represents one bindable card in a true/false question flow. It carries an index, question and
 * answer text, the correct answer, an optional chosen answer and flags for the card's kind and
 * answer visibility. Every setter skips an unchanged value and otherwise stores it and raises
 * PropertyChanged with the property's name. The class does not compare MyAnswer with
 * CorrectAnswer; that comparison belongs to whatever consumes these values.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SolroNo.Models
{
    public class Question : INotifyPropertyChanged
    {
        #region Property Changed Interfaces

        private int _index;

        public int Index
        {
            get => _index;
            set
            {
                if (_index == value)
                    return;

                _index = value;
                OnPropertyChanged();
            }
        }

        private bool _isQuestionCard;

        /// <summary>
        /// IsQuestionCard and IsAnswerCard are independent flags. Nothing here stops both from
        /// being true or both false at once.
        /// </summary>
        public bool IsQuestionCard
        {
            get => _isQuestionCard;
            set
            {
                if (_isQuestionCard == value)
                    return;

                _isQuestionCard = value;
                OnPropertyChanged();
            }
        }

        private string _questionText;

        public string QuestionText
        {
            get => _questionText;
            set
            {
                if (_questionText == value)
                    return;

                _questionText = value;
                OnPropertyChanged();
            }
        }

        private bool _correctAnswer;

        public bool CorrectAnswer
        {
            get => _correctAnswer;
            set
            {
                // Comparing through the getter rather than the field gives the same result, since
                // the getter returns the field directly.
                if (CorrectAnswer == value)
                    return;

                _correctAnswer = value;
                OnPropertyChanged();
            }
        }

        private bool _isAnswerCard;

        public bool IsAnswerCard
        {
            get => _isAnswerCard;
            set
            {
                if (_isAnswerCard == value)
                    return;

                _isAnswerCard = value;
                OnPropertyChanged();
            }
        }

        private bool _isAnswerVisible;

        public bool IsAnswerVisible
        {
            get => _isAnswerVisible;
            set
            {
                if (_isAnswerVisible == value)
                    return;

                _isAnswerVisible = value;
                OnPropertyChanged();
            }
        }

        private string _answerText;

        public string AnswerText
        {
            get => _answerText;
            set
            {
                if (_answerText == value)
                    return;

                _answerText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// A nullable bool with three states, defaulting to null, so a fresh question has no chosen
        /// answer.
        /// </summary>
        private bool? _myAnswer;

        public bool? MyAnswer
        {
            get => _myAnswer;
            set
            {
                // The lifted == treats null as equal to null, so clearing an already-cleared
                // answer raises nothing. Null and false differ, so a first choice of false is
                // still announced.
                if (MyAnswer == value)
                    return;

                _myAnswer = value;
                OnPropertyChanged();
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// CallerMemberName fills in the setter's name, so each property above raises the event
        /// under its own name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
