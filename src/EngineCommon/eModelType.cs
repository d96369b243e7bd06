namespace EngineCommon;

public enum eModelType : byte {
  /// <summary>
  /// Returned when no model is selected or when probing fails.
  /// </summary>
  Unknown,
  Whisper,
  Voxtral,
}
