// The protocol enums and classes are used unqualified across the game's code (GameStruct.cs and
// most managers and panels), most of which have no using line for them.
global using MiniGolfKing.Protocol;
