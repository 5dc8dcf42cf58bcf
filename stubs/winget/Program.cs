// Stand-in for the winget command.
return 0;
