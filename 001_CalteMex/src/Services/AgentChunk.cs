/*
 * Declares a positional record pairing two strings, compared by value equality.
 */
namespace CalteMex.Services;

public record AgentChunk(string Type, string Content);
